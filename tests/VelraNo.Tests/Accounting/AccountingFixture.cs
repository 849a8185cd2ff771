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
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Accounting;

/// <summary>
/// The start on the accounting tests' own database (created empty once), its accounting server address pointed at a
/// loopback server whose answers the tests set, and an office with a valid accounting token.
/// </summary>
public sealed class AccountingFixture : IAsyncLifetime
{
    private static readonly string Database = $"Host=127.0.0.1;Port=5432;Database=velrano_accounting{Environment.GetEnvironmentVariable("VELRANO_TEST_DB_SUFFIX")};Username=velrano;Password=velrano";
    public Loopback Api { get; } = new();
    public WebApplicationFactory<Program> Factory { get; private set; }
    public Office Office { get; private set; }

    public async Task InitializeAsync()
    {
        await Api.StartAsync();
        using (var context = new ApplicationDbContext(new DbContextOptionsBuilder<ApplicationDbContext>().UsePostgreSqlStandIn(Database).Options))
            context.Database.EnsureDeleted();
        Factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
            .UseSetting("ConnectionStrings:VelraNoConnection", Database).UseSetting("Setting:AccountingBaseUrl", Api.Url));
        var city = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } };
        Office = await SaveAsync(new Office { Title = "Accounting", AccountingSecretKey = "key", City = city });
        await SaveAsync(new CenterAccountingToken { OfficeId = Office.Id, AccessToken = "tok", ExpireDate = DateTime.Now.AddDays(1) });
    }

    public async Task DisposeAsync()
    {
        await Factory.DisposeAsync();
        await Api.DisposeAsync();
    }

    /// <summary>A scope whose request is made by user 1 of the fixture's office.</summary>
    public IServiceScope Scope() => Scope(Office.Id);

    /// <summary>A scope whose request is made by user 1 of the given office.</summary>
    public IServiceScope Scope(int officeId)
    {
        var scope = Factory.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity(
                [new Claim(ClaimTypes.NameIdentifier, "1"), new Claim(CustomClaimTypes.OfficeId, officeId.ToString())], "Bearer"))
        };
        return scope;
    }

    /// <summary>Another office, with an accounting token of its own unless told otherwise.</summary>
    public async Task<Office> NewOfficeAsync(bool withToken = true)
    {
        var office = await SaveAsync(new Office { Title = "Branch", AccountingSecretKey = "key", City = new City { Name = "Yazd", StateId = Office.City.StateId } });
        if (withToken)
            await SaveAsync(new CenterAccountingToken { OfficeId = office.Id, AccessToken = "tok", ExpireDate = DateTime.Now.AddDays(1) });
        return office;
    }

    public async Task<T> SaveAsync<T>(T entity) where T : class
    {
        using var scope = Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        context.Add(entity);
        await context.SaveChangesAsync();
        return entity;
    }
}

[CollectionDefinition("Accounting")]
public class AccountingCollection : ICollectionFixture<AccountingFixture>;
