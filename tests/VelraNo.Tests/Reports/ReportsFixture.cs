using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;
using VelraNo.Stubs.PostgreSql;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Reports;

/// <summary>
/// The start on a database of its own, created empty once for the report tests, with the SMS server's
/// address pointed at a loopback server that logs in and accepts every send.
/// </summary>
public sealed class ReportsFixture : IAsyncLifetime
{
    private static readonly string Database = $"Host=127.0.0.1;Port=5432;Database=velrano_reports{Environment.GetEnvironmentVariable("VELRANO_TEST_DB_SUFFIX")};Username=velrano;Password=velrano";

    public Loopback SmsServer { get; } = new();
    public WebApplicationFactory<Program> Factory { get; private set; }

    public async Task InitializeAsync()
    {
        await SmsServer.StartAsync();
        SmsServer.Fixed["/api/Auth/Login"] = (200, """{"data":{"token":"t-1"}}""");
        SmsServer.Reply = """{"statusCode":200}""";
        using (var context = new ApplicationDbContext(new DbContextOptionsBuilder<ApplicationDbContext>().UsePostgreSqlStandIn(Database).Options))
            context.Database.EnsureDeleted();
        Factory = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
            .UseSetting("ConnectionStrings:VelraNoConnection", Database)
            .UseSetting("Setting:BaseSmsApiUrl", SmsServer.Url));
    }

    public async Task DisposeAsync()
    {
        await Factory.DisposeAsync();
        await SmsServer.DisposeAsync();
    }

    /// <summary>
    /// A scope whose request is made at the given clinic.
    /// </summary>
    public IServiceScope Scope(int clinicId = 0)
    {
        var scope = Factory.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, clinicId.ToString())], "Bearer"))
        };
        return scope;
    }

    /// <summary>
    /// Saves the entities with a context of its own.
    /// </summary>
    public async Task SaveAsync(params object[] entities)
    {
        using var scope = Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        context.AddRange(entities);
        await context.SaveChangesAsync();
    }

    public static Clinic NewClinic(string name) => new()
    {
        Name = name, SmsApiUsername = "u", SmsApiPassword = "p",
        City = new City { Name = "Tehran", State = new State { Name = "Tehran", Organization = new Organization { Name = "Org" } } }
    };
}

[CollectionDefinition("Reports")]
public class ReportsCollection : ICollectionFixture<ReportsFixture>;
