/*
 * Checks that the tax service sends both receptions' invoices in a single request to a loopback
 * server set as the accounting address. Each invoice must carry the center's economy code, the
 * reception time as Unix milliseconds, its totals and its payments, and the request must use the
 * center's token. The invoices are read back by deserializing the request body into the tax
 * invoice request model.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Accounting;

/// <summary>
/// The tax invoices of receptions as the tax server (a loopback server behind the accounting address) receives them.
/// </summary>
[Collection("AccountingOffice")]
public class TaxInvoiceTests(AccountingOfficeFixture fx)
{
    [Fact]
    public async Task Each_reception_goes_with_the_economy_code_its_totals_and_its_payments_under_the_centers_token()
    {
        await using var api = new Loopback();
        await api.StartAsync();
        await using var factory = fx.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:AccountingBaseUrl", api.Url));
        var office = await fx.Office();
        // The economy code is saved in the center's settings; CenterSettingTests shows the send is
        // refused without one.
        await fx.SaveAsync(new CenterSetting { OfficeId = office.Id, Accounting = new AccountingSetting { EconomyCode = "411111111111" } });
        var patient = await fx.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        // All dates derive from one fixed local time, so the expected milliseconds can be computed
        // the same way.
        var day = new DateTime(2033, 4, 2, 10, 0, 0);
        // The first reception has cost 1000, discounts of 100 and 50, and a payable of 1000 - 150
        // = 850, paid as 500 + 350 on two days.
        var first = await fx.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id, ReceptionDate = day, ServicesCost = 1000, ServiceDiscount = 100, CenterDiscount = 50, PayAble = 850,
            ReceptionPayments = [new ReceptionPayment { Amount = 500, PayDate = day }, new ReceptionPayment { Amount = 350, PayDate = day.AddDays(1) }] });
        var second = await fx.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id, ReceptionDate = day.AddDays(2), ServicesCost = 2000, PayAble = 2000,
            ReceptionPayments = [new ReceptionPayment { Amount = 2000, PayDate = day.AddDays(2) }] });
        using var scope = factory.Scope(0, office.Id);
        // The tax server answers with an empty data list.
        api.Reply = """{"data":[]}""";

        await scope.ServiceProvider.GetRequiredService<ITaxService>().SendReceptionInvoicesAsync([first.Id, second.Id]);

        // Both receptions must go in exactly one call to the tax route.
        var call = Assert.Single(api.Calls, x => x.Path == "/api/tax");
        Assert.Equal("bearer tok", call.Headers["Authorization"]);
        // An unspecified-kind DateTime is taken as local time by DateTimeOffset, so 10:00 local
        // becomes that instant's Unix milliseconds.
        long Ms(DateTime date) => new DateTimeOffset(date).ToUnixTimeMilliseconds();
        // Invoices are ordered by their time, so the checks don't depend on the order in which
        // they are sent.
        var invoices = JsonConvert.DeserializeObject<AccountingCreateTaxInvoiceModel.Request>(call.Body)!.Invoices.OrderBy(x => x.Header.indatim).ToList();
        // tprdis takes the pre-discount cost, 1000, while tadis and tbill take the payable after
        // both discounts, 850; the undiscounted second reception has 2000 in all three.
        Assert.Equal([("411111111111", Ms(day), 1000L, 850L, 850L), ("411111111111", Ms(day.AddDays(2)), 2000L, 2000L, 2000L)],
            invoices.Select(x => (x.Header.tins, x.Header.indatim, x.Header.tprdis, x.Header.tadis, x.Header.tbill)));
        // Each invoice's payments are ordered by date and compared as (date in milliseconds,
        // amount) pairs.
        Assert.Equal([[(Ms(day), 500L), (Ms(day.AddDays(1)), 350L)], [(Ms(day.AddDays(2)), 2000L)]],
            invoices.Select(x => x.Payments.Select(p => (p.pdt, p.pv)).OrderBy(p => p.pdt).ToList()));
    }
}
