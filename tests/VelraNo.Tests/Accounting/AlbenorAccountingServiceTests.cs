/*
 * Runs the accounting service's document and lookup jobs through the startup container, mostly
 * against the fixture's loopback server with scripted answers. SaveBankAsync seeds a bank in the
 * fixture's office and, when given an id, a stored bank object for it. That lets a case choose
 * whether a lookup finds a kept object or must ask the server. One case instead builds its own
 * host with the OutsideApis fixture and checks that documents and objects can be written and then
 * read back by the ids returned. The price-split cases pin fixed answers on two paths and clear
 * them afterwards.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Accounting;

/// <summary>The accounting service's jobs, through the start's container, against a loopback accounting server.</summary>
[Collection("Accounting")]
public class AlbenorAccountingServiceTests(AccountingFixture fx, OutsideApis outside) : IClassFixture<OutsideApis>
{
    private static IAlbenorAccountingService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IAlbenorAccountingService>();

    private async Task<Bank> SaveBankAsync(int? accountingObjectId)
    {
        var bank = await fx.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = fx.Office.Id });
        // A null id leaves the bank without a stored object, so any lookup for it has to go to the
        // server.
        if (accountingObjectId != null)
            await fx.SaveAsync(new AccountingObject { BankId = bank.Id, OfficeId = fx.Office.Id, AutoAdded = true, AccountingObjectId = accountingObjectId.Value, Type = AccountingObjectType.Bank });
        return bank;
    }

    private static JToken Field(JToken body, string name) => ((JObject)body).GetValue(name, StringComparison.OrdinalIgnoreCase);

    [Fact]
    public async Task A_bank_with_a_stored_object_is_found_without_a_call_and_one_the_server_does_not_register_is_refused()
    {
        var known = await SaveBankAsync(41);
        var unknown = await SaveBankAsync(null);
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"accounts":[]}}""");

        var result = await Service(scope).GetAccountingObjectForAccountDocumentAsync(new AddReceptionAccountingObjectDto { Banks = [known.Id] });
        Assert.Equal(41, result.BanksAcc.Single().AccountingObjectId);
        // A bank whose object is stored is found with no server call.
        Assert.Empty(fx.Api.Calls);

        // With no stored object, the service asks the server, whose answer holds no accounts, so
        // the request is refused.
        await Assert.ThrowsAsync<BadRequestException>(() =>
            Service(scope).GetAccountingObjectForAccountDocumentAsync(new AddReceptionAccountingObjectDto { Banks = [unknown.Id] }));
        var call = fx.Api.Calls.Single();
        Assert.Equal("/api/AccountingObject", call.Path);
        // The lookup call carries the center's stored token as a bearer header.
        Assert.Equal("bearer tok", call.Headers["Authorization"]);
    }

    [Fact]
    public async Task An_income_declaration_posts_a_balanced_document_and_needs_a_bank_object()
    {
        await SaveBankAsync(52);
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"accountDocumentId":9}}""");

        Assert.Equal(9, await Service(scope).CreateIncomeAccountDocumentAsync(
            new CreateIncomeAccountDocumentDto { BankAccountingObjectId = 52, Amount = 1000, SubsidiaryAccountId = 7, Reason = "rent" }));
        var lines = Field(JObject.Parse(fx.Api.Calls.Single().Body), "transactions");
        // The document has two lines of the full amount of 1000, one debtor and one creditor, so
        // it balances.
        Assert.Equal([1000L, 1000L], lines.Select(x => (long)Field(x, "amount")));
        Assert.Equal([(int)AccountTransactionType.Debtor, (int)AccountTransactionType.Creditor], lines.Select(x => (int)Field(x, "transactionType")));

        // A bank object id with no stored row in the office is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateIncomeAccountDocumentAsync(
            new CreateIncomeAccountDocumentDto { BankAccountingObjectId = 999, Amount = 1000 }));
    }

    [Fact]
    public async Task A_receipt_is_filed_against_an_object_of_the_payments_kind_and_a_payment_against_it_is_refused()
    {
        var payer = await fx.SaveAsync(new User { FirstName = "Ali", LastName = "Rad", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() });
        // The user's object is stored with the Payments kind, the kind a receipt must be filed
        // against.
        await fx.SaveAsync(new AccountingObject { UserId = payer.Id, OfficeId = fx.Office.Id, AccountingObjectId = 60, Type = AccountingObjectType.Payments });
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"accountDocumentId":12}}""");

        Assert.Equal(12, await Service(scope).ReceiptAndPaymentAsync(
            new ReceiptAndPaymentRequestDto { Type = AccountingReceiptAndPaymentType.Receipt, AccountingObjectId = 60, Total = 5 }));
        // The receipt goes to the receipt and payment path and returns the server's document id of
        // 12.
        Assert.Equal("/api/AccountDocument/ReceiptAndPayment", fx.Api.Calls.Single().Path);

        // A payment against the same Payments object is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).ReceiptAndPaymentAsync(
            new ReceiptAndPaymentRequestDto { Type = AccountingReceiptAndPaymentType.Payment, AccountingObjectId = 60 }));
    }

    [Fact]
    public async Task The_tracking_number_of_the_day_advances_from_the_stored_one_and_a_key_of_yesterday_starts_at_one()
    {
        // This row sets no CreateDate, while the next one is dated a day back; the case counts on
        // the first being taken as today's.
        await fx.SaveAsync(new AccountDocumentTrackingNumber { CenterId = 3, DocumentType = 5, ApartmentCode = 2, CompleteCode = "", TrackingNumber = 4 });
        await fx.SaveAsync(new AccountDocumentTrackingNumber
        {
            CreateDate = DateTime.Now.AddDays(-1), CenterId = 3, DocumentType = 5, ApartmentCode = 9, CompleteCode = "", TrackingNumber = 40
        });
        using var scope = fx.Scope();
        var request = new AccountingGetLatestAccountDocumentInfoModel.Request { CenterId = 3, DocumentType = 5, ApartmentId = 2 };

        // Each call advances the stored number, so the stored 4 gives 5 and the next call gives 6.
        Assert.Equal(5, (await Service(scope).GetLatestAccountDocumentInfoAsync(request)).TrackingSerialNumber);
        Assert.Equal(6, (await Service(scope).GetLatestAccountDocumentInfoAsync(request)).TrackingSerialNumber);
        // A number kept under yesterday's date does not carry over: apartment 9 starts again at 1
        // despite its stored 40.
        Assert.Equal(1, (await Service(scope).GetLatestAccountDocumentInfoAsync(request with { ApartmentId = 9 })).TrackingSerialNumber);
    }

    [Fact]
    public async Task A_factor_line_splits_its_price_between_the_capped_insurer_the_supplementary_insurer_and_the_patient()
    {
        fx.Api.Answer(200, "{}");
        // Fixed answers for these two paths take the place of the default for this case. They are
        // cleared in finally so the other cases in the collection do not see them.
        fx.Api.Fixed["/api/MaterialInsuranceAmount/table"] = (200, """
            {"data":[{"id":3,"materialId":5,"materialName":"gauze","paymentMethod":3,"insurancePercent":30,"insurancePaymentCeiling":200,
            "supplementInsurancePaymentMethod":1,"supplementInsurancePercent":50}]}
            """);
        fx.Api.Fixed["/api/Material/list"] = (200, """{"data":[{"id":5,"salePrice":1000}]}""");
        using var scope = fx.Scope();
        try
        {
            var line = (await Service(scope).CalculateFactorDetailsAsync(new CalculateFactorDetailsDto
            {
                Materials = [new CalculateFactorDetailsDto.MaterialItem { MaterialInsuranceAmountId = 3, Count = 2 }]
            })).Materials.Single();
            // Two units at a sale price of 1000 cost 2000. The insurer's 30% would be 600 but is
            // held to the ceiling of 200. The supplementary insurer's 50% applies to the remaining
            // 1800, giving 900, and the patient pays the last 900.
            Assert.Equal((2000L, 200L, 900L, 900L), (line.Price, line.InsuranceShareAmount, line.SupplementInsuranceShareAmount, line.PatientShareAmount));
        }
        finally
        {
            fx.Api.Fixed.Clear();
        }
    }

    [Fact]
    public async Task The_widely_used_banks_are_the_center_objects_then_the_cash_box_and_the_card_reader()
    {
        await SaveBankAsync(70);
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":[{"id":70,"code":"b70","title":"Melli","type":7}]}""");

        var list = await Service(scope).GetWidelyUsedAccountingObjectsAsync(new AccountingGetWidelyUsedAccountingObjectsModel.Request());
        // The center's bank object comes first, followed by the cash box and the card reader. The
        // cash box is read as 0 whether its id is 0 or null, and the card reader as -1.
        Assert.Equal([70, 0, -1], list.Select(x => x.AccountingObjectId ?? 0));
        // Only the stored center object ids are sent to the server to read titles.
        Assert.Contains(70, Field(JObject.Parse(fx.Api.Calls.Single().Body), "ids").Select(x => (int)x));
    }

    [Fact]
    public async Task Account_documents_and_accounting_objects_are_sent_and_read_back_by_their_ids()
    {
        var bank = await SaveBankAsync(null);
        // This host is configured by the OutsideApis fixture's Point, so the documents below are
        // written and then read back by the ids the adds return.
        await using var factory = fx.Factory.WithWebHostBuilder(outside.Point);
        using var scope = factory.Scope(1, fx.Office.Id);
        AddAccountDocumentDto Document(long amount) => new()
        {
            Type = AccountingDocumentType.Accountant, CreatorId = "1",
            Transactions = [new AddAccountDocumentDto.TransactionDto { SubsidiaryAccountId = 4, Amount = amount, TransactionType = AccountTransactionType.Creditor }]
        };

        var first = await Service(scope).AddAccountDocumentAsync(Document(250));
        var second = await Service(scope).AddAccountDocumentAsync(Document(300));

        // Each document read back by its id must hold the one line that was sent, with subsidiary
        // account 4 and its own amount.
        foreach (var (id, amount) in new[] { (first, 250L), (second, 300L) })
        {
            var read = await Service(scope).GetAccountDocumentByIdAsync(new AccountingGetAccountDocumentByIdModel.Request { AccountDocumentId = id });
            Assert.Equal((id, 4, amount), (read.Id, read.Transactions.Single().SubsidiaryAccountId, read.Transactions.Single().Amount));
        }
        // The bank has no stored object, so this lookup has one registered, and the name in the
        // object list for the returned id must contain the bank's name.
        var bankObject = (await Service(scope).GetAccountingObjectForAccountDocumentAsync(new AddReceptionAccountingObjectDto { Banks = [bank.Id] })).BanksAcc.Single().AccountingObjectId;
        Assert.Contains("Melli", (await Service(scope).GetAccountingObjectsListAsync(new GetAccountingObjectsDto { Ids = [bankObject] })).Single().Name);
    }

    [Fact]
    public async Task A_ledger_page_of_one_object_is_asked_for_by_its_id_and_each_row_gets_the_object_name()
    {
        await SaveBankAsync(90);
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"list":[{"accountingObjectId":90,"amount":5,"transactionType":1}],"pagination":{"totalCount":1}}}""");

        var row = (await Service(scope).GetTransactionsAsync(new GetCenterTransactionRequestDto { AccountingObjectId = 90 })).List.Single();
        // The row's name comes from the stored bank, and transactionType 1 is read as Debtor.
        Assert.Equal(("Melli", 5L, AccountTransactionType.Debtor), (row.AccountingObjectName, row.Amount, row.TransactionType));
        // Only the requested object's id is sent in accObjIds.
        Assert.Equal([90], Field(JObject.Parse(fx.Api.Calls.Single().Body), "accObjIds").Select(x => (int)x));
    }

    [Fact]
    public async Task A_page_of_documents_gives_each_documents_id_date_description_type_custom_id_and_total()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"list":[{"id":5,"customId":8,"registerDate":"2024-03-01T00:00:00","description":"Visit","type":2,"totalAmount":500},{"id":6,"customId":9,"registerDate":"2024-03-02T00:00:00","description":"Stock","type":1,"totalAmount":80}],"pagination":{"totalCount":2}}}""");

        var page = await Service(scope).GetAccountingDocuments(new AccountingGetAccountDocumentsModel.Request());
        // Type 2 is read as ReceptionAccountDocument and type 1 as Daily, and each registerDate
        // becomes a DateTime at midnight.
        Assert.Equal([(5, 8, new DateTime(2024, 3, 1), "Visit", AccountingDocumentType.ReceptionAccountDocument, 500L), (6, 9, new DateTime(2024, 3, 2), "Stock", AccountingDocumentType.Daily, 80L)],
            page.List.Select(x => (x.Id, x.CustomId, x.RegisterDate, x.Description, x.Type, x.TotalAmount)));
        Assert.Equal(2, page.Pagination.TotalCount);
    }

    [Fact]
    public async Task The_type_and_status_lists_come_back_as_ids_and_titles()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":[{"id":1,"title":"One"},{"id":2,"title":"Two"}]}""");

        // These three jobs take a request and share the same answer; each item must map to its id
        // and title.
        foreach (var list in new[] { await Service(scope).GetAccountDocumentTypes(new()), await Service(scope).GetAccountDocumentStatuses(new()), await Service(scope).GetTransactionTypes(new()) })
            Assert.Equal([(1, "One"), (2, "Two")], list.Select(x => (x.Id, x.Title)));
        var service = Service(scope);
        // These five jobs take no request and return different item types, so each list is
        // projected to (Id, Title) before the shared check.
        foreach (var list in new[] { (await service.GetCheckStatusAsync()).Select(x => (x.Id, x.Title)), (await service.GetAccountTypes()).Select(x => (x.Id, x.Title)),
                     (await service.GetGeneralAccountGroupTypes()).Select(x => (x.Id, x.Title)), (await service.GetGetAccountingPersonBaseTypesAsync()).Select(x => (x.Id, x.Title)),
                     (await service.GetGetAccountingPersonSubTypesAsync()).Select(x => (x.Id, x.Title)) })
            Assert.Equal([(1, "One"), (2, "Two")], list);
    }

    [Fact]
    public async Task A_cost_payment_debits_the_cost_and_credits_the_bank_and_a_cost_of_another_center_is_refused()
    {
        await SaveBankAsync(101);
        var cost = await fx.SaveAsync(new AdministrativeCost { Title = "Rent", Comment = "", OfficeId = fx.Office.Id });
        // The cost object belongs to the same office as the bank object, 101.
        await fx.SaveAsync(new AccountingObject { AdministrativeCostId = cost.Id, OfficeId = fx.Office.Id, AccountingObjectId = 102, Type = AccountingObjectType.AdministrativeCost });
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"accountDocumentId":14}}""");
        var request = new CreateAdministrativeCostAccountDocumentRequestDto { BankAccountingObjectId = 101, CostAccountingObjectId = 102, OfficeId = fx.Office.Id, Amount = 500 };

        Assert.Equal(14, await Service(scope).CreateAdministrativeCostAccountDocumentAsync(request));
        var lines = Field(JObject.Parse(fx.Api.Calls.Single().Body), "transactions");
        // The cost object (102) is the debtor line and the bank object (101) the creditor line, in
        // that order.
        Assert.Equal([(102, (int)AccountTransactionType.Debtor), (101, (int)AccountTransactionType.Creditor)],
            lines.Select(x => ((int)Field(x, "accountingObjectId"), (int)Field(x, "transactionType"))));

        // An office id that no stored cost object belongs to is refused.
        request.OfficeId = fx.Office.Id + 1000;
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateAdministrativeCostAccountDocumentAsync(request));
    }

    [Fact]
    public async Task A_document_issuance_drops_the_source_and_describes_the_asset_the_issuance_and_the_bank()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"accountDocumentId":15}}""");

        Assert.Equal(15, await Service(scope).ReceiptAndPaymentAsync(new ReceiptAndPaymentRequestDto
        {
            Type = AccountingReceiptAndPaymentType.DocumentIssuance, Source = "cash", DocumentIssuance = 33, BankAccountingObjectId = 70
        }));
        var body = JObject.Parse(fx.Api.Calls.Single().Body);
        // The ?. and ?? operators accept both a missing source property and an explicit null.
        Assert.Equal(JTokenType.Null, Field(body, "source")?.Type ?? JTokenType.Null);
        // The descriptions carry the asset action, the issuance number 33 and the bank object 70,
        // in that order.
        Assert.Equal([(1, (int?)AccountingAction.Asset, 2), (1, 33, 1), (2, 70, 1)],
            Field(body, "descriptions").Select(x => ((int)Field(x, "requestEntityType"), (int?)Field(x, "subType"), (int)Field(x, "transactionType"))));
    }

    [Fact]
    public async Task An_insurer_share_above_the_price_takes_the_whole_price_and_a_supplementary_share_above_the_rest_takes_the_rest()
    {
        fx.Api.Answer(200, "{}");
        fx.Api.Fixed["/api/MaterialInsuranceAmount/table"] = (200, """
            {"data":[{"id":7,"materialId":5,"paymentMethod":2,"insuranceFixedAmount":5000},
            {"id":8,"materialId":5,"paymentMethod":1,"insurancePercent":40,"supplementInsurancePaymentMethod":2,"supplementInsuranceFixedAmount":900}]}
            """);
        fx.Api.Fixed["/api/Material/list"] = (200, """{"data":[{"id":5,"salePrice":1000}]}""");
        using var scope = fx.Scope();
        try
        {
            var lines = (await Service(scope).CalculateFactorDetailsAsync(new CalculateFactorDetailsDto
            {
                Materials = [new() { MaterialInsuranceAmountId = 7, Count = 1 }, new() { MaterialInsuranceAmountId = 8, Count = 1 }]
            })).Materials;
            // On the first line, the fixed 5000 exceeds the price of 1000, so the insurer takes
            // all 1000 and nothing is left. On the second line, 40% gives the insurer 400; the
            // fixed supplementary 900 exceeds the remaining 600, so it takes 600 and the patient
            // pays 0.
            Assert.Equal([(1000L, 0L, 0L), (400L, 600L, 0L)], lines.Select(x => (x.InsuranceShareAmount, x.SupplementInsuranceShareAmount, x.PatientShareAmount)));
        }
        finally
        {
            // Clearing the fixed answers keeps them from reaching later cases that share the
            // fixture.
            fx.Api.Fixed.Clear();
        }
    }
}
