// Part of the PostgreSQL stand-in for SQL Server: see PostgreSqlStandIn.cs.
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace VelraNo.Stubs.PostgreSql;

/// <summary>
/// Builds the context's own model, then writes its SQL Server forms in PostgreSQL's: bracketed
/// names in index filters ([Name] IS NOT NULL) and the bare column names of check constraints
/// (PostgreSQL folds unquoted names to lower case) become quoted names ("Name" IS NOT NULL).
/// </summary>
public class SqlServerFormsModelCustomizer(ModelCustomizerDependencies dependencies) : RelationalModelCustomizer(dependencies)
{
    public override void Customize(ModelBuilder modelBuilder, DbContext context)
    {
        base.Customize(modelBuilder, context);
        foreach (var entityType in modelBuilder.Model.GetEntityTypes())
        {
            foreach (var index in entityType.GetDeclaredIndexes())
            {
                var filter = index.GetFilter();
                if (filter != null)
                    index.SetFilter(QuoteNames(filter));
            }
            foreach (var check in entityType.GetDeclaredCheckConstraints().ToList())
            {
                var columns = entityType.GetProperties().Select(p => p.GetColumnName()).Where(c => c != null);
                var sql = columns.Aggregate(QuoteNames(check.Sql), (s, c) => Regex.Replace(s, $"(?<![\\w\"]){c}(?![\\w\"])", $"\"{c}\""));
                entityType.RemoveCheckConstraint(check.ModelName);
                entityType.AddCheckConstraint(check.ModelName, sql);
            }
        }
    }

    private static string QuoteNames(string sql) => sql.Replace('[', '"').Replace(']', '"');
}
