/*
 * Runs ITaxService on a host of its own that shares the fixture's database and sends accounting
 * calls to fx.Api. First an office is seeded with an accounting key and a token valid for a day.
 * The center's economy code is then set blank and later filled, and the recorded calls show
 * whether invoices reached the tax endpoint. A second host, set up through outside.Point, sends
 * two saved receptions, and the test passes when no exception is thrown.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.ExternalServices;

[Collection("ExternalServices")]
public class TaxServiceTests(ExternalServicesFixture fx, OutsideApis outside) : IClassFixture<OutsideApis>
{
    [Fact]
    public async Task Invoices_go_to_the_accounting_tax_api_only_once_the_center_has_an_economy_code()
    {
        await using var factory = ExternalServicesFixture.Start(b =>
        {
            b.UseSetting("ConnectionStrings:VelraNoConnection", ExternalServicesFixture.Database);
            b.UseSetting("Setting:AccountingBaseUrl", fx.Api.Url);
        });
        // An office with its accounting key and a live token, which the batch is sent with.
        using var setup = factory.Services.CreateScope();
        var office = await SaveAsync(setup, new Office { Title = "Tax", AccountingSecretKey = "key", City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        await SaveAsync(setup, new CenterAccountingToken { OfficeId = office.Id, AccessToken = "tok", ExpireDate = DateTime.Now.AddDays(1) });
        using var scope = factory.Scope(0, office.Id);
        var settings = scope.ServiceProvider.GetRequiredService<ICenterSettingService>();
        var tax = scope.ServiceProvider.GetRequiredService<ITaxService>();
        var setting = await settings.GetCenterSettingAsync();
        // A center with no accounting setting yet gets an empty one, so the economy code can be
        // written.
        setting.Accounting ??= new AccountingSettingDto();
        setting.Accounting.EconomyCode = " ";
        await settings.UpdateCenterSettingAsync(setting);
        fx.Api.Answer(200, """{"data":[]}""");

        await Assert.ThrowsAsync<BadRequestException>(() => tax.SendReceptionInvoicesAsync([1]));
        // The blank code is refused before any request is made. That is also what lets Calls[0]
        // below be the call of the second attempt.
        Assert.Empty(fx.Api.Calls);

        setting = await settings.GetCenterSettingAsync();
        setting.Accounting.EconomyCode = "411111111111";
        await settings.UpdateCenterSettingAsync(setting);
        await tax.SendSaleFactorInvoicesAsync([int.MaxValue]);
        Assert.Equal(("POST", "/api/tax"), (fx.Api.Calls[0].Method, fx.Api.Calls[0].Path));

        // The patient and both receptions are saved through this scope's context. So they are
        // already in the shared database when the second host reads them.
        var patient = await SaveAsync(scope, new Patient { User = new User { UniqueId = Guid.NewGuid() } });
        var receptions = new[] { await SaveAsync(scope, new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id }), await SaveAsync(scope, new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id }) };
        await using var onStandIn = ExternalServicesFixture.Start(b =>
        {
            b.UseSetting("ConnectionStrings:VelraNoConnection", ExternalServicesFixture.Database);
            outside.Point(b);
        });
        using var standInScope = onStandIn.Scope(0, office.Id);
        await standInScope.ServiceProvider.GetRequiredService<ITaxService>().SendReceptionInvoicesAsync(receptions.Select(x => x.Id).ToArray());
    }

    /// <summary>
    /// Unlike GroupFixture.SaveAsync, this saves with the given scope's context. It returns the
    /// entity with the id the save filled in.
    /// </summary>
    private static async Task<T> SaveAsync<T>(IServiceScope scope, T entity) where T : class
    {
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        context.Add(entity);
        await context.SaveChangesAsync();
        return entity;
    }
}
