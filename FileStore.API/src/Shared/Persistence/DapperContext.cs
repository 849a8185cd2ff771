using System.Data.Common;
using Dapper;
using FileStoreSql;
using Microsoft.Data.SqlClient;

namespace FileStore.API.Shared.Persistence;

/// <summary>
/// Opens connections from ConnectionStrings:FileStoreConnection. Database:Provider picks the engine:
/// SqlServer (the program's own) or Sqlite, the stand-in of stubs/FileStoreSql for a machine
/// without SQL Server.
/// </summary>
public class DapperContext(IConfiguration configuration)
{
    private readonly string _connectionString = configuration.GetConnectionString("FileStoreConnection")
        ?? throw new InvalidOperationException("ConnectionStrings:FileStoreConnection is not set");

    private readonly string _provider = configuration["Database:Provider"] ?? "SqlServer";

    /// <summary>
    /// The connection comes back closed; Dapper opens it for a single call when needed.
    /// </summary>
    public DbConnection CreateConnection() => _provider switch
    {
        "SqlServer" => new SqlConnection(_connectionString),
        "Sqlite" => new SqlServerFormsConnection(_connectionString),
        _ => throw new InvalidOperationException($"Database:Provider '{_provider}' is neither SqlServer nor Sqlite")
    };

    /// <summary>
    /// Runs the provider's schema script from Schema/ (MedicalFiles.sql, or MedicalFiles.Sqlite.sql
    /// for the stand-in); each script creates the table only when it is missing.
    /// </summary>
    public async Task ApplySchemaAsync()
    {
        var script = _provider == "Sqlite" ? "MedicalFiles.Sqlite.sql" : "MedicalFiles.sql";
        var sql = await File.ReadAllTextAsync(Path.Combine(AppContext.BaseDirectory, "Schema", script));
        await using var connection = CreateConnection();
        await connection.ExecuteAsync(sql);
    }
}
