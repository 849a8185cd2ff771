/*
 * Checks how the web start wires persistence, through one WebApplicationFactory that xUnit shares
 * between both tests as a class fixture. One test rebuilds the scoped registrations of
 * AddPersistence in a separate collection and resolves each of them from the start's own
 * container. The other compares the model's SecretaryCenterServices entity with the
 * CreateTableOperation of the UpdateCenterReceiptSetting migration. Each test opens its own scope.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Repository;
using VelraNo.Persistence;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Migrations;

namespace VelraNo.Tests.Persistence;

public class PersistenceStartTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    [Fact]
    public void The_start_resolves_the_context_the_unit_of_work_and_every_repository_of_AddPersistence()
    {
        // The services AddPersistence registers are read from a collection of their own, then
        // each is resolved from the start's container.
        var registered = new ServiceCollection()
            .AddPersistence(factory.Services.GetRequiredService<IConfiguration>())
            .Where(d => d.Lifetime == ServiceLifetime.Scoped)
            .Select(d => d.ServiceType)
            .ToList();
        // Without this check, an empty list would let the resolving loop below pass without
        // testing anything.
        Assert.Contains(typeof(IUnitOfWork), registered);

        using var scope = factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        // Two requests in one scope must yield one instance, so every scoped repository in that
        // scope works on the same context.
        Assert.Same(context, scope.ServiceProvider.GetRequiredService<ApplicationDbContext>());
        foreach (var serviceType in registered)
            Assert.NotNull(scope.ServiceProvider.GetRequiredService(serviceType));
    }

    [Fact]
    public void The_migration_creates_the_secretary_services_table_with_the_models_columns_key_and_foreign_keys()
    {
        using var scope = factory.Services.CreateScope();
        var entity = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Model.GetEntityTypes()
            .Single(e => e.GetTableName() == "SecretaryCenterServices");
        var table = new UpdateCenterReceiptSetting().UpOperations.OfType<CreateTableOperation>()
            .Single(t => t.Name == "SecretaryCenterServices");

        // Both sides are ordered, so only the set of column names must match and their order in
        // the migration does not matter.
        Assert.Equal(entity.GetProperties().Select(p => p.GetColumnName()).Order(), table.Columns.Select(c => c.Name).Order());
        // Key columns are compared in their declared order, unsorted, because the order of a
        // composite key counts.
        Assert.Equal(entity.FindPrimaryKey()!.Properties.Select(p => p.GetColumnName()), table.PrimaryKey!.Columns);
        // Only the principal table names are compared, sorted, so a foreign key to the wrong
        // column would not be caught here.
        Assert.Equal(entity.GetForeignKeys().Select(k => k.PrincipalEntityType.GetTableName()).Order(),
            table.ForeignKeys.Select(k => k.PrincipalTable).Order());
    }
}
