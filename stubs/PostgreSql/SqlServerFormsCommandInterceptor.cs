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
/// SQL that EF writes quotes its names already and is left as it is.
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
        if (context == null || command.CommandText.Contains('"'))
            return;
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
}
