// Part of the PostgreSQL stand-in for SQL Server: see PostgreSqlStandIn.cs.
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace VelraNo.Stubs.PostgreSql;

/// <summary>
/// Builds the context's own model, then writes its SQL Server index filters ([Name] IS NOT NULL)
/// in PostgreSQL's quoting ("Name" IS NOT NULL).
/// </summary>
public class SqlServerFormsModelCustomizer(ModelCustomizerDependencies dependencies) : RelationalModelCustomizer(dependencies)
{
    public override void Customize(ModelBuilder modelBuilder, DbContext context)
    {
        base.Customize(modelBuilder, context);
        foreach (var index in modelBuilder.Model.GetEntityTypes().SelectMany(e => e.GetIndexes()))
        {
            var filter = index.GetFilter();
            if (filter != null)
                index.SetFilter(filter.Replace('[', '"').Replace(']', '"'));
        }
    }
}
