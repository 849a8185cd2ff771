using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using VelraNo.Persistence.DataContext;
using VelraNo.Stubs.PostgreSql;

namespace VelraNo.Tests.I5;

/// <summary>
/// The start on I5's own database, dropped once so the start creates it with the current model.
/// </summary>
public sealed class I5Fixture : IAsyncLifetime
{
    private const string Database = "Host=127.0.0.1;Port=5432;Database=velrano_i5;Username=velrano;Password=velrano";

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
}

[CollectionDefinition("I5")]
public class I5Collection : ICollectionFixture<I5Fixture>;
