/*
 * Tests of the accounting service against the shared "Accounting" fixture: each test stores rows
 * with fx.SaveAsync, opens a request scope for an office with fx.Scope, sets the loopback server's
 * next answer with fx.Api.Answer and then inspects fx.Api.Calls to see what the service sent. Most
 * tests make a fresh office with NewOfficeAsync so rows left by other tests in the shared database
 * don't enter that office's lists. Calls.Clear between steps keeps Single() pointing at the latest
 * request only.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Accounting;

/// <summary>
/// The accounting service's jobs of the pieces DocumentsByCustomId, AccountingObjectIdsByType, UnlinkedAccountingObjects and ReceiptAndPaymentVoucher (documents by custom id, object ids
/// by kind, pruning lost objects, the bank voucher with its wallet credit) and the installment payer.
/// </summary>
[Collection("Accounting")]
public class AccountingPiecesTests(AccountingFixture fx)
{
    private static IAlbenorAccountingService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IAlbenorAccountingService>();

    /// <summary>
    /// The body must be a JSON object or the cast throws; matching the name with OrdinalIgnoreCase
    /// lets "accObjIds" and "AccObjIds" both match, so assertions don't depend on the serializer's
    /// casing.
    /// </summary>
    private static JToken Field(JToken body, string name) => ((JObject)body).GetValue(name, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// NationalCode takes the first 10 hex digits of a new Guid, giving each user a fresh
    /// 10-character code.
    /// </summary>
    private static User NewUser(string first) => new() { FirstName = first, LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };

    /// <summary>
    /// Only the name and office vary; the account number, Sheba and branch are fixed filler.
    /// </summary>
    private Task<Bank> SaveBankAsync(string name, int officeId) =>
        fx.SaveAsync(new Bank { Name = name, AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = officeId });

    [Fact]
    public async Task Documents_of_a_reception_or_factor_code_are_asked_for_by_their_ids_and_a_code_without_any_asks_nothing()
    {
        var office = await fx.NewOfficeAsync();
        var patient = await fx.SaveAsync(new Patient { User = NewUser("Reza") });
        var reception = new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id, CustomId = 12 };
        // Reception code 12 links documents 71 and 72, while reception 13 below links none.
        reception.AccountDocuments.AddRange([new ReceptionAccountDocument { AccountDocumentId = 71 }, new ReceptionAccountDocument { AccountDocumentId = 72 }]);
        await fx.SaveAsync(reception);
        await fx.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id, CustomId = 13 });
        var store = await fx.SaveAsync(new Warehouse { Title = "Main", Department = new Department { Title = "Ward", OfficeId = office.Id } });
        // Sale factor 5 holds its document id 81 directly, and purchase factor 6 holds none.
        await fx.SaveAsync(new SaleFactor { OfficeId = office.Id, WareHouseId = store.Id, CustomId = 5, AccountDocumentId = 81 });
        await fx.SaveAsync(new PurchaseFactor { OfficeId = office.Id, WareHouseId = store.Id, CustomId = 6, PurchaseDate = DateTime.Now });
        using var scope = fx.Scope(office.Id);
        // The answer's types 2 and 1 are expected back as ReceptionAccountDocument and Daily in
        // the assertion below.
        fx.Api.Answer(200, """{"data":{"list":[{"id":71,"customId":3,"registerDate":"2024-03-01T00:00:00","description":"Visit","type":2,"totalAmount":500},{"id":72,"customId":4,"registerDate":"2024-03-02T00:00:00","description":"Stock","type":1,"totalAmount":80}]}}""");

        var page = await Service(scope).GetDocumentAsync(new AccountingGetAccountDocumentsModel.Request { ReceptionCustomId = 12 });
        Assert.Equal([(71, 3, new DateTime(2024, 3, 1), "Visit", AccountingDocumentType.ReceptionAccountDocument, 500L), (72, 4, new DateTime(2024, 3, 2), "Stock", AccountingDocumentType.Daily, 80L)],
            page.List.Select(x => (x.Id, x.CustomId, x.RegisterDate, x.Description, x.Type, x.TotalAmount)));
        // The service turns reception code 12 into its linked ids and asks GetDocuments for
        // exactly those, as ?ids=71,72.
        Assert.Equal(("/api/AccountDocument/GetDocuments", "?ids=71,72"), (fx.Api.Calls.Single().Path, fx.Api.Calls.Single().Query));
        fx.Api.Calls.Clear();
        await Service(scope).GetDocumentAsync(new AccountingGetAccountDocumentsModel.Request { SaleFactorCustomId = 5 });
        Assert.Equal("?ids=81", fx.Api.Calls.Single().Query);

        fx.Api.Calls.Clear();
        // Codes 13 and 6 have no documents, so the list is empty or null (hence ?? []); unknown
        // code 99 throws BadRequestException; none of these three reaches the server, as Calls
        // stays empty.
        Assert.Empty((await Service(scope).GetDocumentAsync(new AccountingGetAccountDocumentsModel.Request { ReceptionCustomId = 13 })).List ?? []);
        Assert.Empty((await Service(scope).GetDocumentAsync(new AccountingGetAccountDocumentsModel.Request { PurchaseFactorCustomId = 6 })).List ?? []);
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).GetDocumentAsync(new AccountingGetAccountDocumentsModel.Request { ReceptionCustomId = 99 }));
        Assert.Empty(fx.Api.Calls);
    }

    [Fact]
    public async Task Object_ids_of_a_kind_are_the_center_s_patients_secretaries_doctors_and_banks_and_the_ledger_asks_for_them()
    {
        var office = await fx.NewOfficeAsync();
        var other = await fx.NewOfficeAsync();
        var department = new Department { Title = "Ward", OfficeId = office.Id };
        var patient = await fx.SaveAsync(new Patient { User = NewUser("Nima") });
        await fx.SaveAsync(new CenterPatient { PatientId = patient.Id, OfficeId = office.Id });
        var secretary = await fx.SaveAsync(new SecretaryDepartment { Secretary = NewUser("Mina"), Department = department });
        var doctor = await fx.SaveAsync(new Doctor { User = NewUser("Dr"), MedicalSystemCode = "1", Expertise = new Expertise { Title = "General" } });
        await fx.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = secretary.DepartmentId });
        var employee = await fx.SaveAsync(NewUser("Sara"));
        await fx.SaveAsync(new EmployeeCenter { EmployeeId = employee.Id, OfficeId = office.Id });
        var bank = await SaveBankAsync("Mellat", office.Id);
        // The patient has objects in two offices; only 801, of the scope's office, may come back
        // for Patient.
        await fx.SaveAsync(new AccountingObject { UserId = patient.UserId, OfficeId = office.Id, AccountingObjectId = 801 });
        await fx.SaveAsync(new AccountingObject { UserId = patient.UserId, OfficeId = other.Id, AccountingObjectId = 802 });
        await fx.SaveAsync(new AccountingObject { UserId = secretary.SecretaryId, OfficeId = office.Id, AccountingObjectId = 803 });
        await fx.SaveAsync(new AccountingObject { UserId = doctor.UserId, OfficeId = office.Id, AccountingObjectId = 804 });
        await fx.SaveAsync(new AccountingObject { UserId = employee.Id, OfficeId = office.Id, AccountingObjectId = 805 });
        await fx.SaveAsync(new AccountingObject { BankId = bank.Id, OfficeId = office.Id, AccountingObjectId = 806 });
        using var scope = fx.Scope(office.Id);

        // Order() sorts the ids so the comparison does not depend on query order.
        async Task<List<int>> Ids(AccountingObjectType type) => (await Service(scope).GetAccountingObjectListByTypeAsync(type)).Order().ToList();
        Assert.Equal(new List<int> { 801 }, await Ids(AccountingObjectType.Patient));
        Assert.Equal(new List<int> { 803 }, await Ids(AccountingObjectType.Secretary));
        Assert.Equal(new List<int> { 804 }, await Ids(AccountingObjectType.Doctor));
        Assert.Equal(new List<int> { 805 }, await Ids(AccountingObjectType.Employee));
        Assert.Equal(new List<int> { 806 }, await Ids(AccountingObjectType.Bank));
        // Payments is a kind for which no id is found here.
        Assert.Empty(await Ids(AccountingObjectType.Payments));

        fx.Api.Answer(200, """{"data":{"list":[]}}""");
        // Asking transactions for the Patient kind sends the office's patient object ids as
        // accObjIds, here just [801].
        await Service(scope).GetTransactionsAsync(new GetCenterTransactionRequestDto { AccountingObjectType = AccountingObjectType.Patient });
        Assert.Equal([801], Field(JObject.Parse(fx.Api.Calls.Single().Body), "accObjIds").Select(x => (int)x));
    }

    [Fact]
    public async Task Objects_the_server_no_longer_has_are_dropped_and_their_entities_offered_again_once_each_but_kept_when_the_server_fails()
    {
        var office = await fx.NewOfficeAsync();
        var kept = await SaveBankAsync("Kept", office.Id);
        var lost = await SaveBankAsync("Lost", office.Id);
        var free = await SaveBankAsync("Free", office.Id);
        await fx.SaveAsync(new AccountingObject { BankId = kept.Id, OfficeId = office.Id, AccountingObjectId = 811 });
        await fx.SaveAsync(new AccountingObject { BankId = lost.Id, OfficeId = office.Id, AccountingObjectId = 812 });
        using var scope = fx.Scope(office.Id);
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

        // With the server failing (500), nothing is pruned: both rows remain (count 2) and only
        // the bank with no object, free, is offered.
        fx.Api.Answer(500, "{}");
        Assert.Equal([free.Id], (await Service(scope).GetNoneAccObject(AccountingObjectType.Bank)).Select(x => x.Id));
        Assert.Equal(2, await context.AccountingObjects.CountAsync(x => x.OfficeId == office.Id));

        // The server reports only 811 as existing: the body asked about 811 and 812, the row for
        // 812 is deleted, and the lost bank is offered again beside free.
        fx.Api.Answer(200, """{"data":[{"id":811}]}""");
        var offered = await Service(scope).GetNoneAccObject(AccountingObjectType.Bank);
        Assert.Equal([lost.Id, free.Id], offered.Select(x => x.Id).Order());
        Assert.All(offered, x => Assert.Equal(AccountingObjectType.Bank, x.Type));
        Assert.Equal([811, 812], Field(JObject.Parse(fx.Api.Calls.Single().Body), "ids").Select(x => (int)x).Order());
        Assert.Equal([811], await context.AccountingObjects.Where(x => x.OfficeId == office.Id).Select(x => x.AccountingObjectId).ToListAsync());

        var doctor = await fx.SaveAsync(new Doctor { User = NewUser("Dr"), MedicalSystemCode = "2", Expertise = new Expertise { Title = "General" } });
        foreach (var ward in new[] { "A", "B" })
            await fx.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, Department = new Department { Title = ward, OfficeId = office.Id } });
        fx.Api.Answer(200, """{"data":[]}""");
        Assert.Equal([(doctor.Id, (int?)doctor.Id)], (await Service(scope).GetNoneAccObject(AccountingObjectType.Doctor)).Select(x => (x.Id, x.DoctorId)));
    }

    [Fact]
    public async Task A_receipt_into_the_bank_debits_the_bank_credits_the_person_and_their_wallet_a_payment_the_reverse_and_no_wallet()
    {
        var office = await fx.NewOfficeAsync();
        var bank = await SaveBankAsync("Sina", office.Id);
        var person = await fx.SaveAsync(NewUser("Ali"));
        await fx.SaveAsync(new AccountingObject { BankId = bank.Id, OfficeId = office.Id, AccountingObjectId = 821 });
        await fx.SaveAsync(new AccountingObject { UserId = person.Id, OfficeId = office.Id, AccountingObjectId = 822 });
        using var scope = fx.Scope(office.Id);
        // The server's accountDocumentId, 55, is what the service returns and what the wallet
        // transaction records.
        fx.Api.Answer(200, """{"data":{"accountDocumentId":55}}""");
        var request = new ReceiptAndPaymentRequestDto
        {
            PayToBank = true, Amount = 500, Reason = "deposit", AccountingObjectId = 822, BankAccountingObjectId = 821, OfficeId = office.Id, RegisterDate = DateTime.Now
        };

        Assert.Equal(55, await Service(scope).AddAccountDocumentByReceiptAndPayment(request));
        var body = JObject.Parse(fx.Api.Calls.Single().Body);
        // A receipt into the bank is sent as Confirmed with customType 2.
        Assert.Equal(((int)AccountDocumentStatus.Confirmed, 2), ((int)Field(body, "status"), (int)Field(body, "customType")));
        // Receipt sides: bank object 821 is debtor and person 822 creditor, each for 500.
        Assert.Equal([(821, (int)AccountTransactionType.Debtor, 500L), (822, (int)AccountTransactionType.Creditor, 500L)],
            Field(body, "transactions").Select(x => ((int)Field(x, "accountingObjectId"), (int)Field(x, "transactionType"), (long)Field(x, "amount"))));
        var wallet = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Wallets.Include(x => x.Transactions).SingleAsync(x => x.UserId == person.Id);
        Assert.Equal(500, wallet.Balance);
        // The person's wallet gets 500 through a single transaction holding document 55 and the
        // bank's id.
        Assert.Equal((55, bank.Id), (wallet.Transactions.Single().AccountDocumentId, wallet.Transactions.Single().BankId));

        fx.Api.Calls.Clear();
        request.PayToBank = false;
        await Service(scope).AddAccountDocumentByReceiptAndPayment(request);
        body = JObject.Parse(fx.Api.Calls.Single().Body);
        // With PayToBank false the sides swap: 821 becomes creditor and 822 debtor, and customType
        // becomes 8.
        Assert.Equal([(821, (int)AccountTransactionType.Creditor), (822, (int)AccountTransactionType.Debtor)],
            Field(body, "transactions").Select(x => ((int)Field(x, "accountingObjectId"), (int)Field(x, "transactionType"))));
        Assert.Equal(8, (int)Field(body, "customType"));
        // The wallet still holds one transaction, so the payment adds none.
        Assert.Single(await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().WalletTransactions.Where(x => x.Wallet.UserId == person.Id).ToListAsync());

        fx.Api.Calls.Clear();
        request.BankAccountingObjectId = 822;
        // Bank and person given the same object 822 make the request fail with BadRequestException
        // before any call is sent.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).AddAccountDocumentByReceiptAndPayment(request));
        Assert.Empty(fx.Api.Calls);
    }

    [Fact]
    public async Task A_paid_installment_is_sent_as_made_by_the_current_user()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{}}""");

        await Service(scope).PayInstallmentAsync(new AccountingPayInstallmentModel.Request { CreatorId = "99" });
        // The request's CreatorId "99" is replaced by "1", the NameIdentifier that fx.Scope gives
        // the current user.
        Assert.Equal("1", (string)Field(JObject.Parse(fx.Api.Calls.Single().Body), "creatorId"));
    }
}
