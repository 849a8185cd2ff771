/*
 * Checks the center setting service through the fixture's request scope, plus two jobs run for an
 * office that has no setting row. The first test saves five values and reads them back. It then
 * changes one value and nulls another, and reads again in a fresh scope. The second test points
 * the accounting base URL at a loopback server. It posts a reception's account document, which
 * must carry the patient's accounting object and the payable amount. It then expects the tax send
 * to throw before any tax request goes out.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Accounting;

/// <summary>
/// A center's settings as saved and read back, and the jobs that read them when the center has none yet
/// (a loopback server stands in for the accounting server).
/// </summary>
[Collection("AccountingOffice")]
public class CenterSettingTests(AccountingOfficeFixture fx)
{
    [Fact]
    public async Task The_voucher_accounts_and_the_booking_minutes_are_saved_and_read_back()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office);
        var settings = scope.ServiceProvider.GetRequiredService<ICenterSettingService>();
        (int, int, int?, int?, int?) Values(CenterSettingDto x) => (x.PatientAccId, x.MoneyBackToPatientsAccId, x.DisableOperationBeforeEndOperationInMinute, x.HowManyMinutesToVisitForPatientService, x.HowManyMinutesToVisitFortNonPatientService);

        await settings.UpdateCenterSettingAsync(new CenterSettingDto { PatientAccId = 11, MoneyBackToPatientsAccId = 12, DisableOperationBeforeEndOperationInMinute = 45, HowManyMinutesToVisitForPatientService = 15, HowManyMinutesToVisitFortNonPatientService = 25 });
        var saved = await settings.GetCenterSettingAsync();
        Assert.Equal((11, 12, 45, 15, 25), Values(saved));

        (saved.PatientAccId, saved.HowManyMinutesToVisitFortNonPatientService) = (21, null);
        await settings.UpdateCenterSettingAsync(saved);
        // A new request scope reads the settings again instead of reusing anything held by the
        // first scope.
        using var next = fx.Request(office);
        Assert.Equal((21, 12, 45, 15, null), Values(await next.ServiceProvider.GetRequiredService<ICenterSettingService>().GetCenterSettingAsync()));
    }

    [Fact]
    public async Task A_center_without_settings_posts_its_reception_voucher_and_is_refused_the_tax_send_for_its_economy_code()
    {
        await using var api = new Loopback();
        await api.StartAsync();
        // The derived factory gets the loopback address as Setting:AccountingBaseUrl; the
        // fixture's own factory keeps its setting, and both the factory and the loopback are
        // disposed when the test ends.
        await using var factory = fx.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:AccountingBaseUrl", api.Url));
        var office = await fx.Office();
        var patient = await fx.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        // Accounting object 70 links the patient's user to this office; the voucher line is
        // expected to carry it.
        await fx.SaveAsync(new AccountingObject { UserId = patient.UserId, OfficeId = office.Id, AccountingObjectId = 70, Type = AccountingObjectType.Patient });
        // No CenterSetting is saved for this office, so both jobs below run without settings.
        var saved = await fx.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id, PayAble = 1000 });
        using var scope = factory.Scope(0, office.Id);
        // The reception is loaded with its payments and done services included, because the
        // document service takes the entity itself; both collections are empty here.
        var reception = await fx.Context(scope).Receptions.Include(x => x.ReceptionPayments).Include(x => x.DoneServices).SingleAsync(x => x.Id == saved.Id);
        // The reply's accountDocumentId of 9 is what AddAccountDocumentAsync is expected to
        // return.
        api.Reply = """{"data":{"accountDocumentId":9}}""";

        Assert.Equal(9, await scope.ServiceProvider.GetRequiredService<IReceptionAccountDocumentService>().AddAccountDocumentAsync(reception));
        // The last call to the document route is read, and its transactions array is found
        // ignoring case.
        var lines = (JArray)JObject.Parse(api.Calls.Last(x => x.Path == "/api/AccountDocument").Body).GetValue("transactions", StringComparison.OrdinalIgnoreCase);
        // One transaction line must pair the patient's object 70 with the whole payable of 1000.
        Assert.Contains(lines, x => (int?)x["accountingObjectId"] == 70 && (long)x["amount"] == 1000);

        // Without settings there is no economy code, so the tax send must throw
        // BadRequestException with this message.
        var refused = await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<ITaxService>().SendReceptionInvoicesAsync([saved.Id]));
        Assert.Equal("کد اقتصادی مرکز تنظیم نشده است", refused.Message);
        // The refusal must come before any request reaches the tax route.
        Assert.DoesNotContain(api.Calls, x => x.Path == "/api/tax");
    }
}
