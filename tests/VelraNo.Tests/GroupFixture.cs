using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Persistence.DataContext;
using VelraNo.Stubs.PostgreSql;

namespace VelraNo.Tests;

/// <summary>
/// The start on a database of its own (one per group), created empty once for the group's tests.
/// </summary>
public abstract class GroupFixture(string databaseName) : IAsyncLifetime
{
    private readonly string Database = $"Host=127.0.0.1;Port=5432;Database={databaseName}{Environment.GetEnvironmentVariable("VELRANO_TEST_DB_SUFFIX")};Username=velrano;Password=velrano";

    public WebApplicationFactory<Program> Factory { get; private set; }

    public Task InitializeAsync()
    {
        using (var context = new ApplicationDbContext(new DbContextOptionsBuilder<ApplicationDbContext>().UsePostgreSqlStandIn(Database).Options))
            context.Database.EnsureDeleted();
        Factory = new WebApplicationFactory<Program>()
            .WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:VelraNoConnection", Database));
        return Task.CompletedTask;
    }

    public async Task DisposeAsync() => await Factory.DisposeAsync();

    /// <summary>
    /// A scope whose request is made by the given user, of the given office (none by default).
    /// </summary>
    public IServiceScope Scope(int userId = 0, int? officeId = null) => Factory.Scope(userId, officeId);

    /// <summary>
    /// Saves the entities with a context of its own and returns them with their ids.
    /// </summary>
    public async Task<T> SaveAsync<T>(T entity) where T : class
    {
        using var scope = Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        context.Add(entity);
        await context.SaveChangesAsync();
        return entity;
    }

    public ApplicationDbContext Context(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
}
