// Stands in for SQL Server on this machine (no SQL Server can be had here): a SQLite connection
// that runs FileStore.API's SQL Server statements as they are written. SQLite reads [bracketed]
// names as they are; the two SQL Server forms the service uses are turned into SQLite's own:
// "SELECT TOP n ..." becomes "SELECT ... LIMIT n" and "OUTPUT INSERTED.[col] ... VALUES(...)"
// becomes "... VALUES(...) RETURNING [col]". Everything else passes through unchanged.
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace FileStoreSql;

/// <summary>
/// A SqliteConnection whose commands rewrite SQL Server's TOP and OUTPUT INSERTED forms; like
/// SqliteConnection's own, each command joins the connection's open transaction.
/// </summary>
public class SqlServerFormsConnection(string connectionString) : SqliteConnection(connectionString)
{
    public override SqliteCommand CreateCommand() =>
        new SqlServerFormsCommand { Connection = this, CommandTimeout = DefaultTimeout, Transaction = Transaction };
}

/// <summary>
/// Rewrites its text each time it is set, so Dapper's later edits (IN-list expansion) pass too.
/// </summary>
public class SqlServerFormsCommand : SqliteCommand
{
    static readonly Regex Top = new(@"^(\s*SELECT\s+)TOP\s*\(?\s*(\d+)\s*\)?\s+", RegexOptions.IgnoreCase);
    static readonly Regex OutputInserted = new(@"\s+OUTPUT\s+(INSERTED\.\S+(?:\s*,\s*INSERTED\.\S+)*)", RegexOptions.IgnoreCase);

    [System.Diagnostics.CodeAnalysis.AllowNull]
    public override string CommandText
    {
        get => base.CommandText;
        set => base.CommandText = ToSqlite(value ?? "");
    }

    /// <summary>
    /// For example, "SELECT TOP 1 [File] FROM T WHERE Id=@Id" gives
    /// "SELECT [File] FROM T WHERE Id=@Id LIMIT 1".
    /// </summary>
    static string ToSqlite(string sql)
    {
        var top = Top.Match(sql);
        if (top.Success)
            sql = $"{top.Groups[1].Value}{sql[top.Length..].TrimEnd().TrimEnd(';')} LIMIT {top.Groups[2].Value}";
        var output = OutputInserted.Match(sql);
        if (output.Success)
        {
            var columns = Regex.Replace(output.Groups[1].Value, @"INSERTED\.", "", RegexOptions.IgnoreCase);
            sql = $"{sql.Remove(output.Index, output.Length).TrimEnd().TrimEnd(';')} RETURNING {columns}";
        }
        return sql;
    }
}
