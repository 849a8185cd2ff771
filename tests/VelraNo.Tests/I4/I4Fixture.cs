using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Stubs.PostgreSql;

namespace VelraNo.Tests.I4;

/// <summary>
/// The start on a database of its own, created empty once for the I4 tests; requests carry no
/// clinic or office.
/// </summary>
public sealed class I4Fixture : IAsyncLifetime
{
    private const string Database = "Host=127.0.0.1;Port=5432;Database=velrano_i4;Username=velrano;Password=velrano";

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

    public IServiceScope Scope()
    {
        var scope = Factory.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, "0")], "Bearer"))
        };
        return scope;
    }

    public async Task<T> SaveAsync<T>(T entity) where T : class
    {
        using var scope = Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        context.Add(entity);
        await context.SaveChangesAsync();
        return entity;
    }

    public static User NewUser(string name) =>
        new() { FirstName = name, LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };
}

[CollectionDefinition("I4")]
public class I4Collection : ICollectionFixture<I4Fixture>;
