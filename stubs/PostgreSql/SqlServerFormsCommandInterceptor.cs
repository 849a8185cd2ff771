// Part of the PostgreSQL stand-in for SQL Server: see PostgreSqlStandIn.cs.
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace VelraNo.Stubs.PostgreSql;

/// <summary>
/// Reads the SQL Server forms of the SQL that the code writes itself (raw SQL through the context)
/// in PostgreSQL's: bracketed names and the model's bare table and column names become quoted names
/// (PostgreSQL folds unquoted names to lower case), the dbo schema is dropped, CONVERT(datetime, x)
/// becomes a cast and DBCC CHECKIDENT (reseed to 0) restarts the table's id sequence.
/// SQL that EF writes quotes its names already and is left as it is. In all SQL, nulls are ordered
/// as SQL Server orders them: first in an ascending order, last in a descending one (PostgreSQL
/// orders them the other way round).
/// </summary>
public class SqlServerFormsCommandInterceptor : DbCommandInterceptor
{
    public override InterceptionResult<int> NonQueryExecuting(DbCommand command, CommandEventData eventData, InterceptionResult<int> result)
    {
        Rewrite(command, eventData.Context);
        return result;
    }

    public override ValueTask<InterceptionResult<int>> NonQueryExecutingAsync(DbCommand command, CommandEventData eventData, InterceptionResult<int> result, CancellationToken cancellationToken = default)
    {
        Rewrite(command, eventData.Context);
        return ValueTask.FromResult(result);
    }

    public override InterceptionResult<DbDataReader> ReaderExecuting(DbCommand command, CommandEventData eventData, InterceptionResult<DbDataReader> result)
    {
        Rewrite(command, eventData.Context);
        return result;
    }

    public override ValueTask<InterceptionResult<DbDataReader>> ReaderExecutingAsync(DbCommand command, CommandEventData eventData, InterceptionResult<DbDataReader> result, CancellationToken cancellationToken = default)
    {
        Rewrite(command, eventData.Context);
        return ValueTask.FromResult(result);
    }

    private static void Rewrite(DbCommand command, DbContext? context)
    {
        if (context == null)
            return;
        if (!command.CommandText.Contains('"'))
            ReadSqlServerForms(command, context);
        command.CommandText = OrderNullsAsSqlServer(command.CommandText);
    }

    private static void ReadSqlServerForms(DbCommand command, DbContext context)
    {
        var names = context.Model.GetEntityTypes()
            .SelectMany(e => e.GetProperties().Select(p => p.GetColumnName()).Append(e.GetTableName()))
            .Where(n => n != null).ToHashSet();
        // Only the parts outside string literals are rewritten.
        var parts = command.CommandText.Split('\'');
        for (var i = 0; i < parts.Length; i += 2)
        {
            var sql = Regex.Replace(parts[i], @"\bconvert\s*\(\s*datetime\s*,\s*([^()]+?)\s*\)", "CAST($1 AS timestamp)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\[?\bdbo\]?\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\[(\w+)\]", "\"$1\"");
            sql = Regex.Replace(sql, @"(?<![\w@""])([A-Za-z_]\w*)(?![\w""])", m => names.Contains(m.Value) ? $"\"{m.Value}\"" : m.Value);
            parts[i] = Regex.Replace(sql, @"\bDBCC\s+CHECKIDENT\s*\(\s*""(\w+)""\s*,\s*RESEED\s*,\s*0\s*\)", "SELECT setval(pg_get_serial_sequence('\"$1\"', 'Id'), 1, false)", RegexOptions.IgnoreCase);
        }
        command.CommandText = string.Join('\'', parts);
    }

    private static readonly Regex Literals = new(@"'(?:[^']|'')*'|""[^""]*""");
    private static readonly Regex OrderBy = new(@"\bORDER\s+BY\b", RegexOptions.IgnoreCase);
    private static readonly Regex ClauseEnd = new(@"\b(LIMIT|OFFSET|FETCH|FOR|ROWS|RANGE|GROUPS)\b", RegexOptions.IgnoreCase);

    /// <summary>
    /// Gives each item of each ORDER BY (of the statement, its subqueries and window functions) that
    /// names no place for nulls SQL Server's: NULLS LAST after DESC, NULLS FIRST otherwise.
    /// </summary>
    private static string OrderNullsAsSqlServer(string sql)
    {
        // String literals and quoted names are masked, so that only the SQL itself is read; the
        // mask keeps every position.
        var masked = Literals.Replace(sql, m => new string('_', m.Length));
        var stops = ClauseEnd.Matches(masked).Select(m => m.Index).ToHashSet();
        var inserts = new List<(int At, string Nulls)>();
        foreach (Match order in OrderBy.Matches(masked))
        {
            var start = order.Index + order.Length;
            for (int i = start, depth = 0; ; i++)
            {
                var c = i < masked.Length ? masked[i] : ';';
                if (c == '(')
                    depth++;
                else if (c == ')' && depth > 0)
                    depth--;
                else if (depth == 0 && (c is ',' or ')' or ';' || stops.Contains(i)))
                {
                    var item = masked[start..i].TrimEnd();
                    if (item.Trim().Length > 0 && !Regex.IsMatch(item, @"\bNULLS\s+(FIRST|LAST)$", RegexOptions.IgnoreCase))
                        inserts.Add((start + item.Length, Regex.IsMatch(item, @"\bDESC$", RegexOptions.IgnoreCase) ? " NULLS LAST" : " NULLS FIRST"));
                    if (c != ',')
                        break;
                    start = i + 1;
                }
            }
        }
        foreach (var (at, nulls) in inserts.OrderByDescending(x => x.At))
            sql = sql.Insert(at, nulls);
        return sql;
    }
}
