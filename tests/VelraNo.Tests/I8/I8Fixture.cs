using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;
using VelraNo.Stubs.PostgreSql;

namespace VelraNo.Tests.I8;

/// <summary>
/// The start on a database of its own, created empty once for the I8 tests.
/// </summary>
public sealed class I8Fixture : IAsyncLifetime
{
    private const string Database = "Host=127.0.0.1;Port=5432;Database=velrano_i8;Username=velrano;Password=velrano";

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
    /// A scope whose request is made by the given user, in the given clinic or in no center.
    /// </summary>
    public IServiceScope Scope(int userId = 0, int? clinicId = null)
    {
        var scope = Factory.Services.CreateScope();
        List<Claim> claims = [new Claim(ClaimTypes.NameIdentifier, userId.ToString())];
        if (clinicId != null)
            claims.Add(new Claim(CustomClaimTypes.ClinicId, clinicId.ToString()));
        var context = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity(claims, "Bearer")) };
        context.Connection.RemoteIpAddress = IPAddress.Loopback;
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
        return scope;
    }

    /// <summary>
    /// Saves the entity with a context of its own and returns it with its id.
    /// </summary>
    public async Task<T> SaveAsync<T>(T entity) where T : class
    {
        using var scope = Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        context.Add(entity);
        await context.SaveChangesAsync();
        return entity;
    }

    /// <summary>
    /// A clinic of its own, with the city, state and organization it needs.
    /// </summary>
    public Task<Clinic> ClinicAsync(string name) => SaveAsync(new Clinic
    {
        Name = name, UniqeId = Guid.NewGuid(),
        City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } }
    });
}

[CollectionDefinition("I8")]
public class I8Collection : ICollectionFixture<I8Fixture>;
