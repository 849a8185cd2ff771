/*
 * Tests the reception voucher service end to end against a loopback HTTP server. Each test starts
 * the server and derives a factory from the group's factory with Setting:AccountingBaseUrl pointed
 * at it. It then saves a new office with an accounting token and a CenterSetting that turns on all
 * three automatic reception documents. Services come from scopes whose HttpContext carries user 1
 * and that office as claims. Assertions read the JSON bodies the service posted to
 * /api/AccountDocument and the DELETE calls it made, then check the ReceptionAccountDocuments rows
 * that link receptions to voucher ids.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ReceptionAccountDocument;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// The reception vouchers, through the start's container on the reception tests' own database, posted to a
/// loopback accounting server; each test in an office of its own with its accounting token.
/// </summary>
[Collection("Receptions")]
public class ReceptionAccountDocumentServiceTests(ReceptionsFixture fixture) : IAsyncLifetime
{
    /// <summary>
    /// xUnit creates one instance of the class per test, so each test gets its own server, call log
    /// and reply.
    /// </summary>
    private readonly Loopback _api = new();
    private WebApplicationFactory<Program> _factory;
    /// <summary>
    /// Every reception, bank and accounting object a test saves is tied to this office, which keeps
    /// tests apart on the shared database.
    /// </summary>
    private Office _office;

    public async Task InitializeAsync()
    {
        await _api.StartAsync();
        // WithWebHostBuilder returns a new factory, so the accounting URL applies only to this
        // test and the fixture's factory is not changed.
        _factory = fixture.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:AccountingBaseUrl", _api.Url));
        _office = await fixture.SaveAsync(new Office { Title = "Clinic", AccountingSecretKey = "key", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        // The token expires a day after now, so it is still valid for the whole test.
        await fixture.SaveAsync(new CenterAccountingToken { OfficeId = _office.Id, AccessToken = "tok", ExpireDate = DateTime.Now.AddDays(1) });
        // All three flags are on, so credit, debt and debt settlement documents are all enabled
        // for this office.
        await fixture.SaveAsync(new CenterSetting { OfficeId = _office.Id, Accounting = new AccountingSetting { AutoAddReceptionCredAccountDocument = true, AutoAddReceptionDebtAccountDocument = true, AutoAddReceptionDebtSettlementAccountDocument = true } });
    }

    public async Task DisposeAsync()
    {
        // Only the derived factory is disposed here, while the fixture disposes its own factory.
        await _factory.DisposeAsync();
        await _api.DisposeAsync();
    }

    private IServiceScope Scope()
    {
        var scope = _factory.Services.CreateScope();
        // A non-empty authentication type makes the identity count as authenticated, and the
        // office claim is how the service reads the current office.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, "1"), new Claim(CustomClaimTypes.OfficeId, _office.Id.ToString())], "Bearer"))
        };
        return scope;
    }

    private static IReceptionAccountDocumentService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IReceptionAccountDocumentService>();

    /// <summary>A reception of the office that owes 1000, its patient with accounting object 70.</summary>
    private async Task<Reception> SaveDebtorReceptionAsync(params ReceptionAccountDocument[] documents)
    {
        // A new UniqueId on each call keeps patients saved by different tests distinct.
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        await fixture.SaveAsync(new AccountingObject { UserId = patient.UserId, OfficeId = _office.Id, AccountingObjectId = 70, Type = AccountingObjectType.Patient });
        // With PayAble 1000 and nothing paid, the patient owes the whole 1000, and any documents
        // passed in are saved as the reception's voucher links.
        return await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = _office.Id, PayAble = 1000, AccountDocuments = [.. documents] });
    }

    /// <summary>
    /// The property name is matched without regard to case, so both camelCase and PascalCase
    /// serialisation of transactions are accepted.
    /// </summary>
    private static JArray PostedLines(Loopback.Call call) => (JArray)JObject.Parse(call.Body).GetValue("transactions", StringComparison.OrdinalIgnoreCase);

    [Fact]
    public async Task Receptions_are_gathered_in_one_consolidated_voucher_that_books_the_debt_and_the_sale_and_is_linked_to_them()
    {
        var reception = await SaveDebtorReceptionAsync();
        // The reply carries voucher id 9, which the link row is expected to store.
        _api.Reply = """{"data":{"accountDocumentId":9}}""";
        using var scope = Scope();

        await Service(scope).CreateConsolidatedAccountDocumentAsync(new CreateConsolidatedReceptionAccountDocumentDto { ReceptionIds = [reception.Id] });

        // Only the last POST is read, because DELETE and other calls to the same server may come
        // before it.
        var lines = PostedLines(_api.Calls.Last(x => x.Path == "/api/AccountDocument" && x.Method == "POST"));
        // Patient object 70 is credited the full 1000 owed, and the Sale subsidiary account gets a
        // matching 1000 line.
        Assert.Contains(lines, x => (int?)x["accountingObjectId"] == 70 && (long)x["amount"] == 1000 && (int)x["transactionType"] == (int)AccountTransactionType.Creditor);
        Assert.Contains(lines, x => (long)x["amount"] == 1000 && (int)x["subsidiaryAccountId"] == (int)AccountingAction.Sale);
        var link = Assert.Single(await fixture.Context(scope).ReceptionAccountDocuments.Where(x => x.ReceptionId == reception.Id).ToListAsync());
        Assert.Equal((9, true), (link.AccountDocumentId, link.IsConsolidated));
        // Once the reception is linked to a consolidated voucher, a second consolidation of it
        // must be refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateConsolidatedAccountDocumentAsync(new CreateConsolidatedReceptionAccountDocumentDto { ReceptionIds = [reception.Id] }));
    }

    [Fact]
    public async Task A_single_receptions_voucher_is_posted_as_a_reception_document_and_its_id_returned()
    {
        var saved = await SaveDebtorReceptionAsync();
        _api.Reply = """{"data":{"accountDocumentId":12}}""";
        using var scope = Scope();
        // The reception is loaded in the service's own scope, together with its payments and done
        // services, because the service builds the lines from them.
        var reception = await fixture.Context(scope).Receptions.Include(x => x.ReceptionPayments).Include(x => x.DoneServices).SingleAsync(x => x.Id == saved.Id);

        // The returned id is the one the loopback replied with.
        Assert.Equal(12, await Service(scope).AddAccountDocumentAsync(reception));

        var body = JObject.Parse(_api.Calls.Last(x => x.Path == "/api/AccountDocument").Body);
        // The posted document's type marks it as a reception document rather than a consolidated
        // one.
        Assert.Equal((int)AccountingDocumentType.ReceptionAccountDocument, (int)body.GetValue("type", StringComparison.OrdinalIgnoreCase));
        Assert.Contains(PostedLines(_api.Calls.Last(x => x.Path == "/api/AccountDocument")), x => (int?)x["accountingObjectId"] == 70);
    }

    [Fact]
    public async Task Revoking_drops_and_deletes_the_receptions_own_vouchers_and_a_vouchers_links_are_removed_by_its_id()
    {
        // The accounting fails to delete voucher 8, which keeps its link.
        var reception = await SaveDebtorReceptionAsync(new ReceptionAccountDocument { AccountDocumentId = 6 }, new ReceptionAccountDocument { AccountDocumentId = 7, IsConsolidated = true }, new ReceptionAccountDocument { AccountDocumentId = 8 });
        _api.Fixed["/api/AccountDocument/8"] = (500, "{}");
        using var scope = Scope();
        var tracked = await fixture.Context(scope).Receptions.Include(x => x.AccountDocuments).SingleAsync(x => x.Id == reception.Id);

        // Voucher 6 is neither consolidated nor failing, so it is deleted and dropped. Voucher 7
        // stays because it is consolidated, and voucher 8 stays because its delete was answered
        // with an error.
        await Service(scope).RevokeNoneConsolidatedReceptionAsync(tracked, null);
        Assert.Equal([7, 8], tracked.AccountDocuments.Select(x => x.AccountDocumentId).Order());
        // Exactly one DELETE is sent for voucher 6.
        Assert.Single(_api.Calls, x => (x.Method, x.Path) == ("DELETE", "/api/AccountDocument/6"));

        // Removing by voucher id clears voucher 7's link even though the revoke kept it.
        await Service(scope).DeleteReceptionAccountDocumentsAsync(7);
        // AsNoTracking reads the database, not the entities the scope already tracks.
        Assert.Empty(await fixture.Context(scope).ReceptionAccountDocuments.AsNoTracking().Where(x => x.ReceptionId == reception.Id && x.AccountDocumentId == 7).ToListAsync());
    }

    [Fact]
    public async Task A_consolidated_voucher_is_rebuilt_for_its_receptions_and_the_old_one_deleted()
    {
        // The reception starts linked to consolidated voucher 5.
        var reception = await SaveDebtorReceptionAsync(new ReceptionAccountDocument { AccountDocumentId = 5, IsConsolidated = true });
        _api.Reply = """{"data":{"accountDocumentId":9}}""";
        using var scope = Scope();
        var tracked = await fixture.Context(scope).Receptions.Include(x => x.AccountDocuments).SingleAsync(x => x.Id == reception.Id);

        // Rebuilding posts a new voucher, answered with id 9, relinks the reception from 5 to 9
        // and sends a DELETE for 5.
        await Service(scope).ReCreateConsolidatedAccountDocumentAsync(tracked);

        Assert.Equal([9], await fixture.Context(scope).ReceptionAccountDocuments.AsNoTracking().Where(x => x.ReceptionId == reception.Id).Select(x => x.AccountDocumentId).ToListAsync());
        Assert.Contains(_api.Calls, x => x.Path == "/api/AccountDocument" && x.Method == "POST");
        Assert.Contains(_api.Calls, x => (x.Method, x.Path) == ("DELETE", "/api/AccountDocument/5"));
    }

    [Fact]
    public async Task A_paid_receptions_voucher_books_the_insurers_share_and_the_bank_payment_on_their_own_accounting_objects_and_nothing_on_the_patient()
    {
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        var insurer = await fixture.SaveAsync(new Insurance { Name = "Armed forces", CenterCode = "I-9" });
        var bank = await fixture.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = _office.Id });
        await fixture.SaveAsync(new AccountingObject { UserId = patient.UserId, OfficeId = _office.Id, AccountingObjectId = 70, Type = AccountingObjectType.Patient });
        await fixture.SaveAsync(new AccountingObject { InsuranceId = insurer.Id, OfficeId = _office.Id, AccountingObjectId = 80, Type = AccountingObjectType.Insurance });
        await fixture.SaveAsync(new AccountingObject { BankId = bank.Id, OfficeId = _office.Id, AccountingObjectId = 90, Type = AccountingObjectType.Bank });
        // ServicesCost 1000 splits into InsuranceShare 400 and PayAble 600, and Paid 600 covers
        // the latter through one bank payment, so the patient owes nothing.
        var saved = await fixture.SaveAsync(new Reception
        {
            PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = _office.Id, ServicesCost = 1000, InsuranceShare = 400, InsuranceId = insurer.Id, PayAble = 600, Paid = 600,
            ReceptionPayments = [new ReceptionPayment { BankId = bank.Id, Amount = 600 }]
        });
        _api.Reply = """{"data":{"accountDocumentId":14}}""";
        using var scope = Scope();
        var reception = await fixture.Context(scope).Receptions.Include(x => x.ReceptionPayments).Include(x => x.DoneServices).SingleAsync(x => x.Id == saved.Id);

        Assert.Equal(14, await Service(scope).AddAccountDocumentAsync(reception));

        var lines = PostedLines(_api.Calls.Last(x => x.Path == "/api/AccountDocument"));
        // Insurer object 80 is debited its share of 400.
        Assert.Contains(lines, x => (int?)x["accountingObjectId"] == 80 && (long)x["amount"] == 400 && (int)x["transactionType"] == (int)AccountTransactionType.Debtor);
        // Bank object 90 receives the 600 paid.
        Assert.Contains(lines, x => (int?)x["accountingObjectId"] == 90 && (long)x["amount"] == 600);
        // Patient object 70 may appear only with zero amounts, because the patient owes nothing.
        Assert.DoesNotContain(lines, x => (int?)x["accountingObjectId"] == 70 && (long)x["amount"] != 0);
    }

    [Fact]
    public async Task Each_doctor_of_a_receptions_services_has_the_fee_line_posted_to_that_doctors_own_accounting_object()
    {
        var saved = await SaveDebtorReceptionAsync();
        var service = await fixture.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Visit" }, ServiceCost = 1000, OfficeId = _office.Id });
        // Saves a doctor with an accounting object and a fee percent on the service, with a
        // calculation basis of 100 percent of the cost.
        async Task<Doctor> DoctorAsync(int accountingObjectId, decimal percent)
        {
            var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "7", User = new User { FirstName = "Reza", LastName = "Amini", UniqueId = Guid.NewGuid() }, Expertise = new Expertise { Title = "General" } });
            await fixture.SaveAsync(new AccountingObject { UserId = doctor.UserId, OfficeId = _office.Id, AccountingObjectId = accountingObjectId, Type = AccountingObjectType.Doctor });
            await fixture.SaveAsync(new DoctorCenterService { DoctorId = doctor.Id, ServiceDetailId = service.ServiceDetailId, DoctorFinancialPercent = percent, CalculationBasisPercent = 100, OfficeId = _office.Id });
            return doctor;
        }
        // The awaits run left to right: object 71 at 20 percent, then object 72 at 30 percent.
        var (first, second) = (await DoctorAsync(71, 20), await DoctorAsync(72, 30));
        // One done service with count 1 and cost 1000, performed by both doctors.
        await fixture.SaveAsync(new DoneService { ReceptionId = saved.Id, CenterServiceDetailId = service.Id, Count = 1, ServiceCost = 1000,
            DoneServiceUsers = [new DoneServiceUsers { DoctorId = first.Id }, new DoneServiceUsers { DoctorId = second.Id }] });
        _api.Reply = """{"data":{"accountDocumentId":16}}""";
        using var scope = Scope();
        (await fixture.Context(scope).CenterSettings.SingleAsync(x => x.OfficeId == _office.Id)).Accounting.CalculateEmployeeFee = true;
        // The fee setting is saved before the service runs, so the service sees
        // CalculateEmployeeFee on.
        await fixture.Context(scope).SaveChangesAsync();
        var reception = await fixture.Context(scope).Receptions.Include(x => x.ReceptionPayments).Include(x => x.DoneServices).ThenInclude(x => x.DoneServiceUsers).SingleAsync(x => x.Id == saved.Id);

        await Service(scope).AddAccountDocumentAsync(reception);

        var lines = PostedLines(_api.Calls.Last(x => x.Path == "/api/AccountDocument"));
        // 20 percent of 1000 is 200, and 30 percent of 1000 is 300.
        Assert.Contains(lines, x => (int?)x["accountingObjectId"] == 71 && (long)x["amount"] == 200);
        Assert.Contains(lines, x => (int?)x["accountingObjectId"] == 72 && (long)x["amount"] == 300);

        // The fees' half of a service discount of 100 is taken off them once, shared 20 and 30.
        reception.ServiceDiscount = 100;
        // The discount is set only on the loaded reception, and the voucher is posted again, so
        // the last POST holds the new lines.
        await Service(scope).AddAccountDocumentAsync(reception);
        lines = PostedLines(_api.Calls.Last(x => x.Path == "/api/AccountDocument"));
        // Half of 100 is 50, which is split 20 to 30: 50 × 20/50 = 20 and 50 × 30/50 = 30, so 200
        // − 20 = 180 and 300 − 30 = 270.
        Assert.Contains(lines, x => (int?)x["accountingObjectId"] == 71 && (long)x["amount"] == 180);
        Assert.Contains(lines, x => (int?)x["accountingObjectId"] == 72 && (long)x["amount"] == 270);
    }

    [Fact]
    public async Task Two_receptions_of_one_debt_settlement_book_its_bank_receipt_and_settlement_once_and_keep_their_own_payments()
    {
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        var bank = await fixture.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = _office.Id });
        await fixture.SaveAsync(new AccountingObject { UserId = patient.UserId, OfficeId = _office.Id, AccountingObjectId = 70, Type = AccountingObjectType.Patient });
        await fixture.SaveAsync(new AccountingObject { BankId = bank.Id, OfficeId = _office.Id, AccountingObjectId = 90, Type = AccountingObjectType.Bank });
        // Both receptions share this DebtSettlementGroup, which joins them into one settlement.
        var group = Guid.NewGuid();
        // Each reception has one 300 payment marked as a debt settlement.
        Task<Reception> SettlementAsync() => fixture.SaveAsync(new Reception
        {
            PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = _office.Id, DebtSettlementGroup = group,
            ReceptionPayments = [new ReceptionPayment { BankId = bank.Id, Amount = 300, DebtSettlement = true }]
        });
        var (first, second) = (await SettlementAsync(), await SettlementAsync());
        _api.Reply = """{"data":{"accountDocumentId":15}}""";
        using var scope = Scope();

        await Service(scope).CreateConsolidatedAccountDocumentAsync(new CreateConsolidatedReceptionAccountDocumentDto { ReceptionIds = [first.Id, second.Id] });

        var lines = PostedLines(_api.Calls.Last(x => x.Path == "/api/AccountDocument" && x.Method == "POST"));
        // Bank object 90 totals 600, which is two payments of 300 counted once each, not 1200.
        Assert.Equal(600, lines.Where(x => (int?)x["accountingObjectId"] == 90).Sum(x => (long)x["amount"]));
        // The patient's settlement lines total the same 600.
        Assert.Equal(600, lines.Where(x => (int?)x["accountingObjectId"] == 70).Sum(x => (long)x["amount"]));
        // Consolidating leaves the first reception with its one payment, without moving or merging
        // it.
        Assert.Equal(1, await fixture.Context(scope).ReceptionPayments.CountAsync(x => x.ReceptionId == first.Id));
    }
}
