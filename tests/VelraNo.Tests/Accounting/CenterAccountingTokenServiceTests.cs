/*
 * Checks how the center accounting token service gets a token through the fixture's fake
 * accounting server, which records each call and returns the answer set before it. The first test
 * stores a token that ends in five minutes. Asking twice must then send exactly one login call
 * carrying the office's secret, and both answers must be the new token, which replaces the stored
 * one. The second test uses an office with no secret. It must be registered under its title, and
 * the returned access key and token must be saved on the office and in the token table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Accounting;

/// <summary>The center's accounting token: kept while fresh, renewed near its end, and a center unknown to the server registered.</summary>
[Collection("Accounting")]
public class CenterAccountingTokenServiceTests(AccountingFixture fx)
{
    /// <summary>
    /// Each test saves its own office with a new city in the fixture office's state; the secret may
    /// be null.
    /// </summary>
    private Task<Office> SaveOfficeAsync(string title, string secretKey) =>
        fx.SaveAsync(new Office { Title = title, AccountingSecretKey = secretKey, City = new City { Name = "Yazd", StateId = fx.Office.City.StateId } });

    /// <summary>
    /// The field is looked up ignoring case, so the checks don't depend on how the service's
    /// serializer names properties.
    /// </summary>
    private static JToken Field(JToken body, string name) => ((JObject)body).GetValue(name, StringComparison.OrdinalIgnoreCase);

    [Fact]
    public async Task A_token_near_its_end_is_renewed_with_the_center_secret_and_kept_until_its_new_end()
    {
        var office = await SaveOfficeAsync("Renew", "secret-9");
        // Five minutes left is expected to count as near the end, since the test requires a
        // renewal call.
        await fx.SaveAsync(new CenterAccountingToken { OfficeId = office.Id, AccessToken = "old", ExpireDate = DateTime.Now.AddMinutes(5) });
        using var scope = fx.Scope(office.Id);
        var service = scope.ServiceProvider.GetRequiredService<ICenterAccountingTokenService>();
        // The new token ends far in the future, so it stays fresh for the second request.
        fx.Api.Answer(200, """{"data":{"token":"fresh","expireDate":"2030-01-01T00:00:00"}}""");

        Assert.Equal("fresh", (await service.GetTokenAsync(new BaseCenterDto(null, office.Id))).Token);
        // The second request must be answered from the renewed token; Calls.Single below fails if
        // it reached the server.
        Assert.Equal("fresh", (await service.GetTokenAsync(new BaseCenterDto(null, office.Id))).Token);
        var call = fx.Api.Calls.Single();
        Assert.Equal(("/api/Accounting/Login", "secret-9"), (call.Path, (string)Field(JObject.Parse(call.Body), "secretKey")));
        // A separate scope and AsNoTracking read the row from the database, not from the service's
        // own context.
        using var read = fx.Scope();
        Assert.Equal("fresh", (await read.ServiceProvider.GetRequiredService<ApplicationDbContext>().CenterAccountingTokens.AsNoTracking().SingleAsync(x => x.OfficeId == office.Id)).AccessToken);
    }

    [Fact]
    public async Task A_center_without_a_secret_is_registered_and_keeps_the_secret_and_token_it_gets()
    {
        var office = await SaveOfficeAsync("New center", null);
        using var scope = fx.Scope(office.Id);
        // The register answer uses other field names than the login answer: accessKey, and a
        // nested accessToken with expiredDate.
        fx.Api.Answer(200, """{"data":{"accessKey":"key-2","accessToken":{"token":"t2","expiredDate":"2030-01-01T00:00:00"}}}""");

        Assert.Equal("t2", (await scope.ServiceProvider.GetRequiredService<ICenterAccountingTokenService>().GetTokenAsync(new BaseCenterDto(null, office.Id))).Token);
        var call = fx.Api.Calls.Single();
        // The center name sent on registration is the office title.
        Assert.Equal(("/api/Accounting/RegisterCenter", "New center"), (call.Path, (string)Field(JObject.Parse(call.Body), "centerName")));
        using var read = fx.Scope();
        var context = read.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        // The access key from registration becomes the office's accounting secret, so later calls
        // can log in with it.
        Assert.Equal("key-2", (await context.Offices.AsNoTracking().SingleAsync(x => x.Id == office.Id)).AccountingSecretKey);
        Assert.Equal("t2", (await context.CenterAccountingTokens.AsNoTracking().SingleAsync(x => x.OfficeId == office.Id)).AccessToken);
    }
}
