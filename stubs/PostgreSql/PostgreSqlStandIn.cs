// Stands in for SQL Server on a machine that can't have it: runs VelraNo's EF Core model on
// PostgreSQL (Npgsql) and makes PostgreSQL take the model as it is, without changing the model.
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace VelraNo.Stubs.PostgreSql;

public static class PostgreSqlStandIn
{
    /// <summary>
    /// Uses PostgreSQL for the context. DateTime values keep SQL Server's meaning (no time zone),
    /// and the SQL Server forms in the model (bracketed names in index filters) and in the code's
    /// own SQL are read in PostgreSQL's form.
    /// </summary>
    public static TBuilder UsePostgreSqlStandIn<TBuilder>(this TBuilder options, string connectionString)
        where TBuilder : DbContextOptionsBuilder
    {
        AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        options.UseNpgsql(connectionString, o => o.CommandTimeout(600))
            .ReplaceService<IModelCustomizer, SqlServerFormsModelCustomizer>()
            .AddInterceptors(new SqlServerFormsCommandInterceptor());
        return options;
    }

    /// <summary>
    /// Creates the database and the schema from the model when the database is empty. The
    /// functions that the model's default values call (NEWID()) are made first, and integers are
    /// taken in boolean columns as SQL Server's bit columns take them. Programs started
    /// together in one process (the tests) take turns, so only the first creates the schema.
    /// </summary>
    public static void CreateSchemaIfEmpty(DbContext context)
    {
        lock (SchemaLock)
        {
            var creator = context.GetService<IRelationalDatabaseCreator>();
            if (!creator.Exists())
                creator.Create();
            if (creator.HasTables())
                return;
            context.Database.ExecuteSqlRaw("CREATE OR REPLACE FUNCTION newid() RETURNS uuid AS 'SELECT gen_random_uuid()' LANGUAGE SQL");
            // SQL Server stores 1 and 0 in bit columns; PostgreSQL takes them in boolean columns too.
            context.Database.ExecuteSqlRaw("UPDATE pg_cast SET castcontext = 'a' WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype");
            creator.CreateTables();
        }
    }

    private static readonly object SchemaLock = new();
}
