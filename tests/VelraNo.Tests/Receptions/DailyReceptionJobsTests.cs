/*
 * Creates, revokes and consolidates receptions, reads receipts and records a creator's day
 * confirmation through the app's services. It then checks the rows in the database and, for
 * vouchers, the accounting service. For each test, a factory is derived from the collection
 * fixture's factory with outside.Point applied. Each test seeds an office with an accounting key,
 * a valid token and the accounting setting it needs. Requests run as user 1 of that office, with a
 * loopback address set on the HttpContext.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.DTOs.Requests.ReceptionFinancialConfirmations;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// Daily reception jobs through the start's container on a database of its own, each test in an office
/// of its own, its accounting server the outside servers' stand-in.
/// </summary>
[Collection("DailyReception")]
public class DailyReceptionJobsTests(DailyReceptionFixture fixture, OutsideApis outside) : IClassFixture<OutsideApis>, IAsyncLifetime
{
    /// <summary>
    /// Built in InitializeAsync from the fixture's factory and disposed in DisposeAsync; the
    /// fixture's own factory is left running.
    /// </summary>
    private WebApplicationFactory<Program> _factory;

    public Task InitializeAsync()
    {
        // Passing outside.Point as the builder action layers it on top of the fixture's connection
        // string setting.
        _factory = fixture.Factory.WithWebHostBuilder(outside.Point);
        return Task.CompletedTask;
    }

    public async Task DisposeAsync() => await _factory.DisposeAsync();

    private record Center(Office Office, Patient Patient, Department Department, CenterServiceDetail Service, Bank Bank);

    /// <summary>
    /// Seeds an office with an accounting secret key, a token that expires in a day, and a
    /// CenterSetting holding the given AccountingSetting. It then adds a patient, a General
    /// department, a one-year contract, a service costing 1000 and a bank.
    /// </summary>
    private async Task<Center> SaveCenterAsync(AccountingSetting accounting)
    {
        var office = await fixture.SaveAsync(new Office { Title = "Clinic", AccountingSecretKey = "key", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        await fixture.SaveAsync(new CenterAccountingToken { OfficeId = office.Id, AccessToken = "tok", ExpireDate = DateTime.Now.AddDays(1) });
        await fixture.SaveAsync(new CenterSetting { OfficeId = office.Id, Accounting = accounting });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        var department = await fixture.SaveAsync(new Department { Title = "General", Type = DepartmentType.General, OfficeId = office.Id });
        var contract = await fixture.SaveAsync(new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Free" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), OfficeId = office.Id });
        var service = await fixture.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Visit" }, ServiceCost = 1000, InsuranceContractId = contract.Id, OfficeId = office.Id });
        var bank = await fixture.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = office.Id });
        return new Center(office, patient, department, service, bank);
    }

    /// <summary>A request of user 1 in the office, from a known address (the reception log records it).</summary>
    private IServiceScope Scope(Office office)
    {
        var scope = _factory.Scope(1, office.Id);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    [Fact]
    public async Task Two_paid_receptions_of_a_center_that_posts_vouchers_are_each_linked_to_their_own_voucher()
    {
        var center = await SaveCenterAsync(new AccountingSetting { AutoAddReceptionAccountDocument = true });
        // Each call builds a new request for one unit of the 1000 service, paid into the center's
        // bank with the given amount.
        AddReceptionDto Request(long paid) => new()
        {
            ReceptionInfo = new ReceptionDto { PatientId = center.Patient.Id, DepartmentId = center.Department.Id },
            DoneServices = [new ReceptionServiceDto { CenterServiceDetailId = center.Service.Id, Count = 1 }],
            Payments = [new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = paid }]
        };
        using var scope = Scope(center.Office);
        var service = scope.ServiceProvider.GetRequiredService<IReceptionService>();

        // 400 leaves the first reception partly paid, and 1000 pays the second in full. Both are
        // expected to get a voucher.
        var first = await service.CreateReceptionAsync(Request(400));
        var second = await service.CreateReceptionAsync(Request(1000));

        // Link rows are read without tracking and filtered to these two receptions, since the
        // fixture's database also holds other tests' rows.
        var links = await fixture.Context(scope).ReceptionAccountDocuments.AsNoTracking()
            .Where(x => x.ReceptionId == first.ReceptionId || x.ReceptionId == second.ReceptionId).ToListAsync();
        Assert.Equal([first.ReceptionId, second.ReceptionId], links.Select(x => x.ReceptionId).Order());
        Assert.All(links, x => Assert.True(x.AccountDocumentId > 0));
        // The two link rows must point at different documents, whatever order they are read in.
        Assert.NotEqual(links[0].AccountDocumentId, links[1].AccountDocumentId);
    }

    [Fact]
    public async Task Two_receptions_keep_the_Salamat_reference_code_each_was_given()
    {
        var center = await SaveCenterAsync(new AccountingSetting());
        AddReceptionDto Request(string code) => new()
        {
            ReceptionInfo = new ReceptionDto { PatientId = center.Patient.Id, DepartmentId = center.Department.Id, SalamatReferenceCode = code },
            DoneServices = [new ReceptionServiceDto { CenterServiceDetailId = center.Service.Id, Count = 1 }]
        };
        using var scope = Scope(center.Office);
        var service = scope.ServiceProvider.GetRequiredService<IReceptionService>();

        var first = await service.CreateReceptionAsync(Request("R-100"));
        var second = await service.CreateReceptionAsync(Request("R-200"));

        var codes = await fixture.Context(scope).Receptions.AsNoTracking().Where(x => x.Id == first.ReceptionId || x.Id == second.ReceptionId)
            .OrderBy(x => x.Id).Select(x => x.SalamatReferenceCode).ToListAsync();
        Assert.Equal(["R-100", "R-200"], codes);
    }

    [Fact]
    public async Task A_revoke_deletes_the_receptions_own_voucher_and_leaves_the_other_receptions_one()
    {
        var center = await SaveCenterAsync(new AccountingSetting { AutoAddReceptionAccountDocument = true });
        var request = new AddReceptionDto
        {
            ReceptionInfo = new ReceptionDto { PatientId = center.Patient.Id, DepartmentId = center.Department.Id },
            DoneServices = [new ReceptionServiceDto { CenterServiceDetailId = center.Service.Id, Count = 1 }],
            Payments = [new ReceptionPaymentDto { BankId = center.Bank.Id, Amount = 1000 }]
        };
        // Declared outside the using blocks so the ids outlive the scope that created them.
        int revoked, kept, revokedVoucher;
        // Creation, the revoke and the final reads each use a scope of their own, so each step
        // runs with a fresh context and request.
        using (var scope = Scope(center.Office))
        {
            revoked = (await scope.ServiceProvider.GetRequiredService<IReceptionService>().CreateReceptionAsync(request)).ReceptionId;
            kept = (await scope.ServiceProvider.GetRequiredService<IReceptionService>().CreateReceptionAsync(request)).ReceptionId;
            // The revoked reception's voucher id is kept so the accounting service can be asked
            // for it after the revoke.
            revokedVoucher = await fixture.Context(scope).ReceptionAccountDocuments.Where(x => x.ReceptionId == revoked).Select(x => x.AccountDocumentId).SingleAsync();
        }
        using (var scope = Scope(center.Office))
            await scope.ServiceProvider.GetRequiredService<IReceptionService>().RevokeReceptionAsync(new RevokeReceptionDto { ReceptionId = revoked, Description = "wrong patient" });

        using var read = Scope(center.Office);
        var links = await fixture.Context(read).ReceptionAccountDocuments.AsNoTracking().Where(x => x.ReceptionId == revoked || x.ReceptionId == kept).ToListAsync();
        var voucher = Assert.Single(links);
        Assert.Equal(kept, voucher.ReceptionId);
        var accounting = read.ServiceProvider.GetRequiredService<IAlbenorAccountingService>();
        Assert.NotNull(await accounting.GetAccountDocumentByIdAsync(new AccountingGetAccountDocumentByIdModel.Request { AccountDocumentId = voucher.AccountDocumentId }));
        // Any exception counts here: the deleted voucher is expected to be no longer readable from
        // the accounting service.
        await Assert.ThrowsAnyAsync<Exception>(() => accounting.GetAccountDocumentByIdAsync(new AccountingGetAccountDocumentByIdModel.Request { AccountDocumentId = revokedVoucher }));
    }

    [Fact]
    public async Task A_center_without_settings_gathers_two_paid_receptions_in_one_consolidated_voucher()
    {
        // No CenterSetting is saved for this office, unlike in SaveCenterAsync.
        var office = await fixture.SaveAsync(new Office { Title = "Clinic", AccountingSecretKey = "key", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        await fixture.SaveAsync(new CenterAccountingToken { OfficeId = office.Id, AccessToken = "tok", ExpireDate = DateTime.Now.AddDays(1) });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        var bank = await fixture.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = office.Id });
        // Each reception is saved as already priced and paid: cost, payable and paid are all 1000,
        // with one 1000 payment into the bank.
        Reception Paid() => new() { PatientId = patient.Id, CreatorId = 1, OfficeId = office.Id, ServicesCost = 1000, PayAble = 1000, Paid = 1000, ReceptionPayments = [new ReceptionPayment { BankId = bank.Id, Amount = 1000 }] };
        var first = await fixture.SaveAsync(Paid());
        var second = await fixture.SaveAsync(Paid());
        using var scope = Scope(office);

        // Called directly on IReceptionAccountDocumentService, not through reception creation.
        await scope.ServiceProvider.GetRequiredService<IReceptionAccountDocumentService>()
            .CreateConsolidatedAccountDocumentAsync(new() { ReceptionIds = [first.Id, second.Id] });

        var links = await fixture.Context(scope).ReceptionAccountDocuments.AsNoTracking().Where(x => x.ReceptionId == first.Id || x.ReceptionId == second.Id).ToListAsync();
        Assert.Equal([first.Id, second.Id], links.Select(x => x.ReceptionId).Order());
        // One distinct pair means both links share the same document id and the same consolidated
        // flag.
        Assert.Single(links.Select(x => (x.AccountDocumentId, x.IsConsolidated)).Distinct());
        Assert.True(links[0].IsConsolidated);
    }

    [Fact]
    public async Task The_receipts_of_two_patients_show_each_ones_birth_date()
    {
        var center = await SaveCenterAsync(new AccountingSetting());
        // Only this patient has a birth date; the center's patient has none.
        var born = await fixture.SaveAsync(new Patient { BirthPlace = "Yazd", User = new User { FirstName = "Ali", LastName = "Rad", UniqueId = Guid.NewGuid(), BirthDate = new DateTime(1990, 3, 21) } });
        var first = await fixture.SaveAsync(new Reception { PatientId = born.Id, CreatorId = 1, OfficeId = center.Office.Id, DepartmentId = center.Department.Id });
        var second = await fixture.SaveAsync(new Reception { PatientId = center.Patient.Id, CreatorId = 1, OfficeId = center.Office.Id, DepartmentId = center.Department.Id });
        using var scope = Scope(center.Office);
        var service = scope.ServiceProvider.GetRequiredService<IReceptionService>();

        // 21 March 1990 reads as 1369/01/01, the first day of that Jalali year. A missing birth
        // date gives an empty string.
        Assert.Equal("1369/01/01", (await service.GetReceiptDataAsync(first.Id)).Info.Patient.BirthDate);
        Assert.Equal("", (await service.GetReceiptDataAsync(second.Id)).Info.Patient.BirthDate);
    }

    [Fact]
    public async Task A_creators_day_confirmation_keeps_the_totals_of_each_bank_she_counted()
    {
        var center = await SaveCenterAsync(new AccountingSetting());
        // A second bank, flagged as cash and saved after center.Bank.
        var cash = await fixture.SaveAsync(new Bank { Name = "Cash", AccountNumber = "2", Sheba = "IR2", Branch = "b", OfficeId = center.Office.Id, IsCash = true });
        var reception = await fixture.SaveAsync(new Reception { PatientId = center.Patient.Id, CreatorId = 1, OfficeId = center.Office.Id, DepartmentId = center.Department.Id, ReceptionDate = DateTime.Now });
        using var scope = Scope(center.Office);
        var service = scope.ServiceProvider.GetRequiredService<IReceptionFinancialConfirmationService>();
        // The confirmation is for the reception's own day, taken from its date as saved.
        var day = DateOnly.FromDateTime(reception.ReceptionDate);

        // The cash bank's TotalWithdraw is left unset and is read back as 0.
        await service.CreatorConfirmationAsync(new ReceptionFinancialConfirmationByCreatorRequest
        {
            ForDate = day,
            Banks = [new CreatorReceptionConfirmationBank { BankId = center.Bank.Id, TotalDeposit = 5000, TotalWithdraw = 200 }, new CreatorReceptionConfirmationBank { BankId = cash.Id, TotalDeposit = 700 }],
            Receptions = [new CreatorReceptionConfirmationDetail { ReceptionId = reception.Id }]
        });

        // Reads the confirmation back for the same day and for 1, the user id that both the
        // reception's CreatorId and the scope use.
        var details = await service.GetConfirmationDetailsAsync(day, 1);
        // Sorted by bank id so the two banks' totals are compared in a fixed order.
        Assert.Equal([(center.Bank.Id, 5000L, 200L), (cash.Id, 700L, 0L)],
            details.Banks.Select(x => (x.BankId, x.TotalDeposit, x.TotalWithdraw)).OrderBy(x => x.BankId));
        Assert.Equal(reception.Id, Assert.Single(details.Receptions).ReceptionId);
    }
}
