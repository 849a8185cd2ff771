/*
 * Drives the accounting service against the fixture's loopback accounting server and database.
 * Each case seeds rows through the fixture, scripts the server's answers with Api.Answer and
 * Api.Respond, and runs one service job in a scope for an office. It then inspects the calls the
 * loopback recorded (path, body, headers) and the rows the context holds. Register builds the
 * server's answer to a batch of new objects by echoing each sent account's itemId with an id that
 * a callback picks from the account's name, which lets a case choose which objects get registered.
 * Cases that create their own office see only the rows they seed there.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Contracts.Factories.AccountingDetailCode;
using VelraNo.Application.Helpers;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Accounting;

/// <summary>
/// The accounting service's jobs on accounting objects, persons, tokens and money documents: what
/// they register on the accounting server and what they keep in the database.
/// </summary>
[Collection("Accounting")]
public class AlbenorAccountingObjectTests(AccountingFixture fx)
{
    private static IAlbenorAccountingService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IAlbenorAccountingService>();

    /// <summary>
    /// The property lookup ignores case, so the checks hold whichever casing the request body is
    /// serialized with.
    /// </summary>
    private static JToken Field(JToken body, string name) => ((JObject)body).GetValue(name, StringComparison.OrdinalIgnoreCase);

    /// <summary>The server's answer to a batch of new objects: an id for each one whose name <paramref name="id"/> gives one to.</summary>
    private static string Register(Loopback.Call call, Func<string, int?> id) => new JObject
    {
        ["data"] = new JObject
        {
            ["accounts"] = new JArray(Field(JObject.Parse(call.Body), "accounts")
                .Select(a => (Item: Field(a, "itemId"), Id: id((string)Field(a, "name")))).ToList()
                .Where(a => a.Id != null).Select(a => new JObject { ["itemId"] = a.Item, ["accountingObjectId"] = a.Id }))
        }
    }.ToString();

    /// <summary>
    /// Every bank gets the same filler account fields; only the name and the office vary, and the
    /// name is what the service sends as the account name.
    /// </summary>
    private Task<Bank> SaveBankAsync(string name, int officeId) =>
        fx.SaveAsync(new Bank { Name = name, AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = officeId });

    [Fact]
    public async Task New_objects_are_registered_in_one_batch_and_kept_with_the_ids_the_server_gives_once()
    {
        var bank = await SaveBankAsync("Saderat", fx.Office.Id);
        using var scope = fx.Scope();
        fx.Api.Answer(200, "{}");
        // The server gives the id 500 to every account in any batch.
        fx.Api.Respond = call => Register(call, _ => 500);

        // The first call registers the bank and returns true; the one account sent is named after
        // the bank.
        Assert.True(await Service(scope).AddAccountingObjectForAccountDocumentCreationAsync(new AddReceptionAccountingObjectDto { Banks = [bank.Id] }));
        Assert.Equal("Saderat", (string)Field(Field(JObject.Parse(fx.Api.Calls.Single().Body), "accounts").Single(), "name"));
        var saved = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().AccountingObjects.SingleAsync(x => x.BankId == bank.Id);
        // The kept row takes the server's id, is marked AutoAdded, and belongs to the scope's
        // office.
        Assert.Equal((500, true, fx.Office.Id), (saved.AccountingObjectId, saved.AutoAdded, saved.OfficeId));

        // A second call for the same bank finds the kept object, returns false and sends nothing,
        // so the record still holds the single first call.
        Assert.False(await Service(scope).AddAccountingObjectForAccountDocumentCreationAsync(new AddReceptionAccountingObjectDto { Banks = [bank.Id] }));
        Assert.Single(fx.Api.Calls);
    }

    [Fact]
    public async Task The_objects_not_generated_are_those_the_server_did_not_register_and_only_they_may_be_created()
    {
        var office = await fx.NewOfficeAsync();
        var taken = await SaveBankAsync("A", office.Id);
        var left = await SaveBankAsync("B", office.Id);
        using var scope = fx.Scope(office.Id);
        fx.Api.Answer(200, "{}");
        // Only the account named "A" gets an id (601), so bank B is left without an object.
        fx.Api.Respond = call => Register(call, name => name == "A" ? 601 : null);

        // Listing the not-generated banks goes through the registration answer above, so only bank
        // B, which got no id, is listed.
        Assert.Equal([left.Id], (await Service(scope).GetNoneGeneratedAccountingObjectsAsync(AccountingObjectType.Bank)).Select(x => x.Id));
        // Bank A now has an object, so a request to create one for it is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateNoneGeneratedAccountingObjectsAsync(
            new CreateNoneGeneratedAccountingObjectRequestDto { Type = AccountingObjectType.Bank, Ids = [taken.Id] }));

        var posts = 0;
        // The counter makes the first post from here on register nothing and the second give 602.
        // The 602 kept for B shows that the create job posts again after a post that registered
        // nothing.
        fx.Api.Respond = call => Register(call, _ => ++posts == 2 ? 602 : null);
        await Service(scope).CreateNoneGeneratedAccountingObjectsAsync(new CreateNoneGeneratedAccountingObjectRequestDto { Type = AccountingObjectType.Bank, Ids = [left.Id] });
        Assert.Equal(602, (await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().AccountingObjects.SingleAsync(x => x.BankId == left.Id)).AccountingObjectId);
    }

    [Fact]
    public async Task Mismatched_accounts_are_asked_for_once_the_center_objects_are_registered_and_for_an_insurance_by_its_id()
    {
        var office = await fx.NewOfficeAsync();
        await SaveBankAsync("Tejarat", office.Id);
        using var scope = fx.Scope(office.Id);
        fx.Api.Answer(200, "{}");
        // Registration posts get 610 for every account. Any other path gets a one-item list as the
        // mismatch answer.
        fx.Api.Respond = call => call.Path == "/api/AccountingObject" ? Register(call, _ => 610) : """{"data":[{"id":610,"title":"Tejarat"}]}""";

        // For an insurance with an Id, the job makes one call that carries insuranceId 4, with no
        // registration post before it.
        Assert.Single(await Service(scope).GetFinancialMismatchAccountsAsync(new SearchAccountingFinancialMismatchRequestDto { AccType = AccountingObjectType.Insurance, Id = 4 }));
        Assert.Equal(4, (int)Field(JObject.Parse(fx.Api.Calls.Single().Body), "insuranceId"));
        // Clearing the record lets the bank case below be checked on its own calls.
        fx.Api.Calls.Clear();

        // For banks, the office's bank is registered first and gets 610; the mismatch list then
        // holds that object.
        var list = await Service(scope).GetFinancialMismatchAccountsAsync(new SearchAccountingFinancialMismatchRequestDto { AccType = AccountingObjectType.Bank });
        Assert.Equal([610], list.Select(x => x.Id));
        // The last call is the mismatch request, and it carries the center's stored token as a
        // bearer header.
        Assert.Equal("bearer tok", fx.Api.Calls.Last().Headers["Authorization"]);
    }

    [Fact]
    public async Task The_access_token_is_the_center_stored_one_and_a_center_without_one_is_refused()
    {
        // The default office holds a token, and the job returns it unchanged.
        using (var scope = fx.Scope())
            Assert.Equal("tok", await Service(scope).GetAccessTokenAsync());
        var office = await fx.NewOfficeAsync(withToken: false);
        // An office created without a token is refused rather than given an empty token.
        using (var scope = fx.Scope(office.Id))
            await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).GetAccessTokenAsync());
    }

    [Fact]
    public async Task A_new_person_gets_its_phone_and_address_registered_under_the_id_the_server_gives_only_when_it_has_them()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, "{}");
        // The person post answers id 5; the phone and address posts get an empty object.
        fx.Api.Respond = call => call.Path == "/api/AccountingPerson" ? """{"id":5}""" : "{}";

        var person = await Service(scope).CreateAccountingPersonAsync(new AccountingCreateAccountingPerson.Request { Mobile = "0912", Address = "Main st", Province = "Yazd" });
        Assert.Equal(5, person.Id);
        // With a mobile and an address, the job makes three calls in order, and the second and
        // third go under the id the first returned.
        Assert.Equal(["/api/AccountingPerson", "/api/AccountingPerson/5/Phone", "/api/AccountingPerson/5/Address"], fx.Api.Calls.Select(x => x.Path));
        Assert.Equal("0912", (string)Field(JObject.Parse(fx.Api.Calls[1].Body), "phoneNumber"));

        fx.Api.Calls.Clear();
        // With neither a mobile nor an address, only the person itself is posted.
        await Service(scope).CreateAccountingPersonAsync(new AccountingCreateAccountingPerson.Request { Province = "Yazd" });
        Assert.Equal(["/api/AccountingPerson"], fx.Api.Calls.Select(x => x.Path));
    }

    [Fact]
    public async Task A_person_named_on_a_purchase_is_not_deleted_and_an_unused_one_is()
    {
        // A purchase factor needs a warehouse, and the warehouse needs a department of the office.
        var store = await fx.SaveAsync(new Warehouse { Title = "Main", Department = new Department { Title = "Ward", OfficeId = fx.Office.Id } });
        await fx.SaveAsync(new PurchaseFactor { OfficeId = fx.Office.Id, WareHouseId = store.Id, AccountingPersonId = 31, PurchaseDate = DateTime.Now });
        using var scope = fx.Scope();
        fx.Api.Answer(200, "{}");

        // Person 31 is named on a stored purchase factor, so the delete is refused before any call
        // to the server.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).DeleteAccountingPersonAsync(new AccountingDeleteAccountingPerson.Request { Id = 31 }));
        Assert.Empty(fx.Api.Calls);
        // Person 32 is on no factor, so it is deleted with one call on its own path.
        await Service(scope).DeleteAccountingPersonAsync(new AccountingDeleteAccountingPerson.Request { Id = 32 });
        Assert.Equal("/api/AccountingPerson/32", fx.Api.Calls.Single().Path);
    }

    [Fact]
    public async Task A_money_transfer_debits_the_destination_credits_the_origin_and_books_both_bank_movements()
    {
        var origin = await SaveBankAsync("Origin", fx.Office.Id);
        var destination = await SaveBankAsync("Destination", fx.Office.Id);
        await fx.SaveAsync(new AccountingObject { BankId = origin.Id, OfficeId = fx.Office.Id, AccountingObjectId = 620, Type = AccountingObjectType.Bank });
        await fx.SaveAsync(new AccountingObject { BankId = destination.Id, OfficeId = fx.Office.Id, AccountingObjectId = 621, Type = AccountingObjectType.Bank });
        using var scope = fx.Scope();
        // Every call is answered with document id 44, which the job returns.
        fx.Api.Answer(200, """{"data":{"accountDocumentId":44}}""");
        var request = new CreateMoneyTransferAccountDocumentRequestDto
        {
            OriginAccountingObjectId = 620, DestinationAccountingObjectId = 621, OfficeId = fx.Office.Id, Amount = 900, TransferType = MoneyTransferType.BankToBank
        };

        Assert.Equal(44, await Service(scope).CreateMoneyTransferAccountDocumentAsync(request));
        var lines = Field(JObject.Parse(fx.Api.Calls.Single().Body), "transactions");
        // The destination object (621) is the debtor line and the origin (620) the creditor line,
        // in that order.
        Assert.Equal([(621, (int)AccountTransactionType.Debtor), (620, (int)AccountTransactionType.Creditor)],
            lines.Select(x => ((int)Field(x, "accountingObjectId"), (int)Field(x, "transactionType"))));
        Assert.All(lines, x => Assert.Equal((int)AccountingAction.BankMoneyTransfer, (int)Field(x, "subsidiaryAccountId")));
        // The movements are read from this scope's change tracker, so the check sees what the job
        // added to the context. They are ordered by BankId, so the origin bank, saved first, is
        // expected first.
        var moves = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().ChangeTracker.Entries<BankTransaction>().Select(x => x.Entity).OrderBy(x => x.BankId).ToList();
        Assert.Equal([(origin.Id, BankTransactionType.Withdraw), (destination.Id, BankTransactionType.Deposit)], moves.Select(x => (x.BankId, x.Type)));
        // Both movements carry the full amount of 900 and the server's document id of 44.
        Assert.All(moves, x => Assert.Equal((900L, (int?)44), (x.Amount, x.AccountDocumentId)));

        // An origin id with no stored object in the office is refused.
        request.OriginAccountingObjectId = 999;
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateMoneyTransferAccountDocumentAsync(request));
    }

    [Fact]
    public async Task A_document_read_back_names_its_creator_and_the_kind_of_each_line_object()
    {
        var creator = await fx.SaveAsync(new User { FirstName = "Reza", LastName = "Kia", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() });
        var bank = await SaveBankAsync("Keshavarzi", fx.Office.Id);
        await fx.SaveAsync(new AccountingObject { BankId = bank.Id, OfficeId = fx.Office.Id, AccountingObjectId = 630, Type = AccountingObjectType.Bank });
        using var scope = fx.Scope();
        // The document's creatorId is the new user's id as text, and its second line has no
        // accountingObjectId.
        fx.Api.Answer(200, $$$"""{"data":{"id":3,"creatorId":"{{{creator.Id}}}","transactions":[{"accountingObjectId":630,"amount":10},{"amount":10}]}}""");

        var document = await Service(scope).GetAccountDocumentByIdAsync(new AccountingGetAccountDocumentByIdModel.Request { AccountDocumentId = 3 });
        // The creator's name is the user's first and last name joined by a space.
        Assert.Equal("Reza Kia", document.CreateorName);
        // The line with object 630 takes the Bank kind from the stored object; the line without an
        // object gets null.
        Assert.Equal([(int)AccountingObjectType.Bank, null], document.Transactions.Select(x => x.AccountingObjectType));
    }

    [Fact]
    public async Task The_transfer_kinds_and_the_accounting_actions_are_listed_with_their_names()
    {
        using var scope = fx.Scope();
        var transfers = Service(scope).GetMoneyTransferTypes().ToList();
        // The transfer kinds come back as every MoneyTransferType value, with each value as the
        // id.
        Assert.Equal(Enum.GetValues<MoneyTransferType>().Select(x => (int)x), transfers.Select(x => x.Id));
        // The first kind's title is the expected text for a bank-to-bank transfer.
        Assert.Equal("بانک به بانک", transfers[0].Title);
        var actions = Service(scope).GetAccountingActions().ToList();
        Assert.Equal(Enum.GetValues<AccountingAction>().Select(x => (int)x), actions.Select(x => x.Id));
    }

    [Fact]
    public async Task A_patient_object_is_named_after_the_user_with_the_patient_account_an_unknown_patient_is_refused_and_a_kind_without_a_maker_too()
    {
        var patient = await fx.SaveAsync(new Patient { User = new User { FirstName = "Nima", LastName = "Fard", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() } });
        using var scope = fx.Scope();
        fx.Api.Answer(200, "{}");
        // The server gives the id 640 to every account.
        fx.Api.Respond = call => Register(call, _ => 640);

        await Service(scope).AddAccountingObjectForAccountDocumentCreationAsync(new AddReceptionAccountingObjectDto { PatientIds = [patient.Id] });
        var sent = Field(JObject.Parse(fx.Api.Calls.Single().Body), "accounts").Single();
        // The account is named after the patient's user, with the first and last name joined by a
        // space.
        Assert.Equal("Nima Fard", (string)Field(sent, "name"));
        // The account carries exactly one subsidiary account, the helper's default for the patient
        // kind.
        Assert.Equal([AccountingHelper.GetAccountingObjectDefaultSubsidiaryId(AccountingObjectType.Patient)], Field(sent, "subsidiaryAccounts").Select(x => (int)Field(x, "subsidiaryAccountId")));
        // The kept object points at the patient's user, not at the patient row.
        Assert.True(await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().AccountingObjects.AnyAsync(x => x.UserId == patient.UserId && x.AccountingObjectId == 640));

        // AsTask turns the job's ValueTask into the Task that ThrowsAsync expects. A patient id
        // with no row is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).AddAccountingObjectForAccountDocumentCreationAsync(new AddReceptionAccountingObjectDto { PatientIds = [int.MaxValue] }).AsTask());
        // The factory has no maker for the Other kind, so it throws ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() => scope.ServiceProvider.GetRequiredService<IAccountingObjectFactory>().Create(AccountingObjectType.Other));
    }

    [Fact]
    public async Task A_ledger_of_one_kind_asks_for_the_center_objects_of_that_kind_only()
    {
        var office = await fx.NewOfficeAsync();
        var insurance = await fx.SaveAsync(new Insurance { Name = "Health", CenterCode = "I-7" });
        // The new office holds one insurance object (650) and one bank object (651).
        await fx.SaveAsync(new AccountingObject { InsuranceId = insurance.Id, OfficeId = office.Id, AccountingObjectId = 650, Type = AccountingObjectType.Insurance });
        var bank = await SaveBankAsync("Sepah", office.Id);
        await fx.SaveAsync(new AccountingObject { BankId = bank.Id, OfficeId = office.Id, AccountingObjectId = 651, Type = AccountingObjectType.Bank });
        using var scope = fx.Scope(office.Id);
        fx.Api.Answer(200, """{"data":{"list":[]}}""");

        await Service(scope).GetTransactionsAsync(new GetCenterTransactionRequestDto { AccountingObjectType = AccountingObjectType.Insurance });
        // Only the insurance object's id is sent, so the requested kind narrows the ids to that
        // kind.
        Assert.Equal([650], Field(JObject.Parse(fx.Api.Calls.Single().Body), "accObjIds").Select(x => (int)x));
    }

    [Fact]
    public async Task Only_banks_are_widely_used_objects()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, "{}");
        // For the insurance kind, the list is empty and no call is made, since only banks are
        // served.
        Assert.Empty(await Service(scope).GetWidelyUsedAccountingObjectsAsync(
            new AccountingGetWidelyUsedAccountingObjectsModel.Request { AccountingObjectType = (int)AccountingObjectType.Insurance }));
        Assert.Empty(fx.Api.Calls);
    }

    [Fact]
    public async Task A_deleted_object_is_removed_on_the_server_and_from_the_center_rows()
    {
        var bank = await SaveBankAsync("Ansar", fx.Office.Id);
        await fx.SaveAsync(new AccountingObject { BankId = bank.Id, OfficeId = fx.Office.Id, AccountingObjectId = 660, Type = AccountingObjectType.Bank });
        using var scope = fx.Scope();
        fx.Api.Answer(200, "{}");

        // The object is deleted by the server's object id, not by the row's id.
        await Service(scope).DeleteAccountingObjectAsync(new AccountingDeleteAccountingObject.Request { Id = 660 });
        Assert.Equal("/api/AccountingObject/660", fx.Api.Calls.Single().Path);
        // The office's row for that object is removed as well.
        Assert.False(await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().AccountingObjects.AnyAsync(x => x.AccountingObjectId == 660));
    }
}
