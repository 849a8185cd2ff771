/*
 * Tests of the accounting service, resolved from fixture scopes and run against the loopback HTTP
 * stub in fx.Api. The stub records every request and answers it either with a default body set by
 * Answer or with a body fixed for one path. Rows saved to the database supply prices, object ids
 * and settings: purchases, banks, accounting objects and center settings. Each test then checks
 * the paths, methods, headers and JSON bodies of the recorded calls, the ids returned, or the
 * workbooks produced. WithFixedAsync fills the stub's Fixed map for one test body and empties it
 * afterwards.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Requests.WareHouseRotation;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Application.DTOs.Responses.WareHouseRelease;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Infrastructure.Services;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Accounting;

/// <summary>
/// The accounting service's store and sale jobs: the documents priced from the center's purchases,
/// the order-limit watch, the sale factor documents and the workbooks made from the server's lists.
/// </summary>
[Collection("Accounting")]
public class AlbenorAccountingWarehouseTests(AccountingFixture fx)
{
    /// <summary>
    /// Casts the interface to the concrete service, so the tests fail with an InvalidCastException
    /// if the registration resolves to another type.
    /// </summary>
    private static AlbenorAccountingService Service(IServiceScope scope) => (AlbenorAccountingService)scope.ServiceProvider.GetRequiredService<IAlbenorAccountingService>();

    /// <summary>
    /// Looks a property up without regard to case, so the checks hold whatever casing the service
    /// serializes with. The token must be a JObject, and a missing name gives null.
    /// </summary>
    private static JToken Field(JToken body, string name) => ((JObject)body).GetValue(name, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Parses a recorded request body and yields each transaction's amount as a long, in the order
    /// the lines were sent.
    /// </summary>
    private static IEnumerable<long> Amounts(Loopback.Call call) => Field(JObject.Parse(call.Body), "transactions").Select(x => (long)Field(x, "amount"));

    /// <summary>A material the fixture's office bought twice, at sub-unit prices of 100 and 300.</summary>
    private async Task<Material> BoughtMaterialAsync()
    {
        // The warehouse's department belongs to the fixture office, so the purchase below is
        // counted as a purchase of that center.
        var store = await fx.SaveAsync(new Warehouse { Title = "Main", Department = new Department { Title = "Ward", OfficeId = fx.Office.Id } });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Box", OfficeId = fx.Office.Id });
        var material = await fx.SaveAsync(new Material { Name = "Gauze", MaterialUnitTypeId = unit.Id, OfficeId = fx.Office.Id });
        // Two purchase lines of the same material at 100 and 300 average to 200 per sub-unit. A
        // transfer of 2 is then priced at 400, and a release of 3 at 600.
        await fx.SaveAsync(new PurchaseFactor
        {
            OfficeId = fx.Office.Id, WareHouseId = store.Id, PurchaseDate = DateTime.Now,
            PurchaseFactorDetails = [new() { MaterialId = material.Id, SubUnitPurchasePrice = 100 }, new() { MaterialId = material.Id, SubUnitPurchasePrice = 300 }]
        });
        return material;
    }

    /// <summary>
    /// Registers status-200 bodies for the given paths while the test body runs. The finally block
    /// clears the whole map even when an assertion fails, so later tests fall back to the default
    /// answer.
    /// </summary>
    private async Task WithFixedAsync(Dictionary<string, string> answers, Func<Task> test)
    {
        foreach (var (path, body) in answers)
            fx.Api.Fixed[path] = (200, body);
        try
        {
            await test();
        }
        finally
        {
            fx.Api.Fixed.Clear();
        }
    }

    [Fact]
    public async Task A_transfer_document_moves_the_average_purchase_cost_once_and_is_deleted_only_when_there_is_one()
    {
        var material = await BoughtMaterialAsync();
        using var scope = fx.Scope();
        // The default body answers every path without a fixed answer, including the document post,
        // which returns document id 50.
        fx.Api.Answer(200, """{"data":{"accountDocumentId":50}}""");
        // Transfer 5 carries no accountDocumentId and can be posted. Transfer 6 already holds
        // document 9, so it can only be deleted.
        await WithFixedAsync(new()
        {
            ["/api/WareHouseTransfer/5"] = $$$"""{"data":{"id":5,"wareHouseTransactions":[{"materialId":{{{material.Id}}},"count":2}]}}""",
            ["/api/WareHouseTransfer/6"] = """{"data":{"id":6,"accountDocumentId":9}}"""
        }, async () =>
        {
            await Service(scope).CreateWareHouseTransferAccountDocumentAsync(5);
            // Average price 200 times count 2 gives 400 on both transaction lines of the single
            // document post.
            Assert.Equal([400L, 400L], Amounts(fx.Api.Calls.Single(x => x.Path == "/api/AccountDocument")));

            // Posting is refused for a transfer that already has a document, and deleting is
            // refused for one that has none.
            await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateWareHouseTransferAccountDocumentAsync(6));
            await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).DeleteWareHouseTransferAccountDocumentAsync(5));
            await Service(scope).DeleteWareHouseTransferAccountDocumentAsync(6);
            // Deleting transfer 6 reaches the document id it carries, 9, as the last recorded
            // call.
            Assert.Equal("/api/AccountDocument/9", fx.Api.Calls.Last().Path);
        });
    }

    [Fact]
    public async Task A_release_document_is_priced_by_the_released_materials_and_deleted_only_when_there_is_one()
    {
        var material = await BoughtMaterialAsync();
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"accountDocumentId":51}}""");
        await WithFixedAsync(new()
        {
            ["/api/WareHouseRelease/7"] = $$$"""{"data":{"id":7,"materials":[{"materialId":{{{material.Id}}},"count":3}]}}""",
            ["/api/WareHouseRelease/8"] = """{"data":{"id":8,"accountDocumentId":10}}"""
        }, async () =>
        {
            await Service(scope).CreateWareHouseReleaseAccountDocumentAsync(7);
            // Average price 200 times the released count 3 gives 600 on each of the two lines.
            Assert.Equal([600L, 600L], Amounts(fx.Api.Calls.Single(x => x.Path == "/api/AccountDocument")));

            // Release 8 already has document 10 and release 7 has none, so both of these calls
            // must be refused.
            await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateWareHouseReleaseAccountDocumentAsync(8));
            await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).DeleteWareHouseReleaseAccountDocumentAsync(7));
            await Service(scope).DeleteWareHouseReleaseAccountDocumentAsync(8);
            Assert.Equal("/api/AccountDocument/10", fx.Api.Calls.Last().Path);
        });
    }

    [Fact]
    public async Task A_release_document_is_kept_on_the_center_s_release_so_posting_again_is_refused_until_it_is_deleted()
    {
        var material = await BoughtMaterialAsync();
        // A release saved in the database gives the service a row on which to keep the posted
        // document id.
        var release = await fx.SaveAsync(new WareHouseRelease
        {
            OfficeId = fx.Office.Id,
            Warehouse = new Warehouse { Title = "Store", Department = new Department { Title = "Ward", OfficeId = fx.Office.Id } },
            Releaser = new User { FirstName = "Sara", LastName = "Kia", UniqueId = Guid.NewGuid() }
        });
        fx.Api.Answer(200, """{"data":{"accountDocumentId":53}}""");
        await WithFixedAsync(new()
        {
            [$"/api/WareHouseRelease/{release.Id}"] = $$$"""{"data":{"id":{{{release.Id}}},"materials":[{"materialId":{{{material.Id}}},"count":1}]}}"""
        }, async () =>
        {
            // Every step uses a fresh scope, so the refusal of the second post has to come from
            // what the first post saved on the release.
            using (var scope = fx.Scope())
                await Service(scope).CreateWareHouseReleaseAccountDocumentAsync(release.Id);
            using (var scope = fx.Scope())
                await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateWareHouseReleaseAccountDocumentAsync(release.Id));
            using (var scope = fx.Scope())
                await Service(scope).DeleteWareHouseReleaseAccountDocumentAsync(release.Id);
            // The delete uses the id 53 that the post returned, sent with the DELETE method.
            Assert.Equal(("DELETE", "/api/AccountDocument/53"), (fx.Api.Calls.Last().Method, fx.Api.Calls.Last().Path));
            using (var scope = fx.Scope())
                await Service(scope).CreateWareHouseReleaseAccountDocumentAsync(release.Id);
            // Once the document is deleted, a new post is accepted, which makes two document posts
            // in all.
            Assert.Equal(2, fx.Api.Calls.Count(x => x.Path == "/api/AccountDocument"));
        });
    }

    [Fact]
    public async Task A_given_unit_price_prices_a_release_and_a_material_never_bought_cannot_be_priced()
    {
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Pack", OfficeId = fx.Office.Id });
        // This material has no purchase, so no average price exists for it.
        var unbought = await fx.SaveAsync(new Material { Name = "Tape", MaterialUnitTypeId = unit.Id, OfficeId = fx.Office.Id });
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"accountDocumentId":52}}""");

        // The given unit price 50 times count 2 gives 100. The returned id 52 comes straight from
        // the stub's answer.
        Assert.Equal(52, await Service(scope).AddWareHouseReleaseAccountDocumentAsync(
            new AddWareHouseReleaseDto { Materials = [new() { MaterialId = unbought.Id, Count = 2, UnitPrice = 50 }] }, 1));
        // Single() proves the add made exactly one call, the document post.
        Assert.Equal([100L, 100L], Amounts(fx.Api.Calls.Single()));

        // A transfer line has no unit price, and with no purchases to average the service refuses
        // it.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).AddWareHouseTransferAccountDocumentAsync(
            new AddWarehouseTransferDto { Materials = [new() { MaterialId = unbought.Id, Count = 1 }] }, 1));
    }

    [Fact]
    public async Task The_materials_at_or_under_their_order_limit_in_the_center_are_reported()
    {
        using var scope = fx.Scope();
        var office = fx.Office.Id;
        // Row 1 is at or under its limit (2 ≤ 5). Row 2 is over it (9 > 5). Row 3 has no
        // orderLimit. Row 4 belongs to another office, so only row 1 may be reported.
        fx.Api.Answer(200, $$"""
            {"data":[{"id":1,"materialName":"low","officeId":{{office}},"inventoryCount":2,"orderLimit":5},
            {"id":2,"officeId":{{office}},"inventoryCount":9,"orderLimit":5},{"id":3,"officeId":{{office}},"inventoryCount":0},
            {"id":4,"officeId":{{office + 1000}},"inventoryCount":1,"orderLimit":5}]}
            """);

        var low = (await Service(scope).MaterialsReachedOrderLimitAsync(new BaseCenterDto(null, office))).Single();
        // The reported item keeps the server row's id, name and limit.
        Assert.Equal((1, "low", 5), (low.MaterialId, low.MaterilName, low.OrderLimit));
    }

    [Fact]
    public async Task A_sale_document_debits_the_bank_payments_and_the_unpaid_rest_against_the_person_and_credits_the_sum()
    {
        var bank = await fx.SaveAsync(new Bank { Name = "Mellat", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = fx.Office.Id });
        // The auto-added object 120 ties this bank to an accounting object, so payments through
        // the bank are debited there.
        await fx.SaveAsync(new AccountingObject { BankId = bank.Id, OfficeId = fx.Office.Id, AutoAdded = true, AccountingObjectId = 120, Type = AccountingObjectType.Bank });
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"accountDocumentId":60}}""");
        // Person 12 has accounting object 77, which takes the unpaid rest of the sale.
        await WithFixedAsync(new() { ["/api/AccountingPerson/12"] = """{"firstName":"Sara","lastName":"Nik","accountingObjects":[{"id":77}]}""" }, async () =>
        {
            // 600 is paid through the bank out of a payable of 1000, which leaves 400 unpaid. The
            // returned id 60 comes from the stub.
            Assert.Equal(60, await Service(scope).AddSaleFactorAccountDocumentAsync(new AddSaleFactorDto
            {
                Payments = [new FactorPayments { BankId = bank.Id, Amount = 600 }], Paid = 600, Payable = 1000, FactorSum = 1000, AccountingPersonId = 12
            }, 3));
            var lines = Field(JObject.Parse(fx.Api.Calls.Single(x => x.Path == "/api/AccountDocument").Body), "transactions");
            // The lines must come in this order: the bank debit of 600 on 120, the debit of the
            // unpaid 400 on 77, then the credit of the whole 1000. The credit carries no object
            // id, which the ?? 0 turns into 0.
            Assert.Equal([(120, 600L, (int)AccountTransactionType.Debtor), (77, 400L, (int)AccountTransactionType.Debtor), (0, 1000L, (int)AccountTransactionType.Creditor)],
                lines.Select(x => ((int?)Field(x, "accountingObjectId") ?? 0, (long)Field(x, "amount"), (int)Field(x, "transactionType"))));
        });
    }

    [Fact]
    public async Task A_sale_factor_gets_one_document_marked_on_it_and_loses_it_only_when_it_has_one()
    {
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"accountDocumentId":61}}""");
        // Factor 20 has no document and custom id 4. Factor 21 already holds document 11.
        await WithFixedAsync(new()
        {
            ["/api/SaleFactor/20"] = """{"data":{"id":20,"customId":4}}""",
            ["/api/SaleFactor/21"] = """{"data":{"id":21,"accountDocumentId":11}}"""
        }, async () =>
        {
            await Service(scope).CreateSaleFactorAccountDocumentAsync(20);
            // The document description must contain the factor's custom id, 4, and the factor is
            // then marked through its SetAccId path.
            Assert.Contains("4", (string)Field(JObject.Parse(fx.Api.Calls.Single(x => x.Path == "/api/AccountDocument").Body), "description"));
            Assert.Contains(fx.Api.Calls, x => x.Path == "/api/SaleFactor/SetAccId/20");

            // A factor with a document cannot be posted again, and one without a document cannot
            // have one deleted.
            await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreateSaleFactorAccountDocumentAsync(21));
            await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).DeleteSaleFactorAccountDocumentAsync(20));
            await Service(scope).DeleteSaleFactorAccountDocumentAsync(21);
            Assert.Equal("/api/AccountDocument/11", fx.Api.Calls.Last().Path);
        });
    }

    /// <summary>
    /// Each row gives the job name for the failure message, the expected name of the first sheet,
    /// the JSON placed under "data" and the export call. The transactions export reads an object
    /// with a "list" rather than a bare array.
    /// </summary>
    public static TheoryData<string, string, string, Func<IAlbenorAccountingService, Task<MemoryStream>>> Exports => new()
    {
        { "ExportWareHouseTransferToExcelAsync", "WarehouseTransfer", """[{"id":1}]""", s => s.ExportWareHouseTransferToExcelAsync(new GetWareHouseTransferParams()) },
        { "ExportWareHouseRotationToExcelAsync", "WarehouseRotation", """[{"id":1}]""", s => s.ExportWareHouseRotationToExcelAsync(new GetWarehouseRotationParams()) },
        { "ExportWareHouseReleasesToExcelAsync", "WarehouseTransfer", """[{"id":1}]""", s => s.ExportWareHouseReleasesToExcelAsync(new GetWareHouseReleaseParams()) },
        { "ExportWareHousematerialsToExcelAsync", "WareHouseMaterials", """[{"id":1}]""", s => s.ExportWareHousematerialsToExcelAsync(new GetWareHouseMaterialsParams()) },
        { "ExportSaleFactorsToExcelAsync", "SaleFactors", """[{"id":1}]""", s => s.ExportSaleFactorsToExcelAsync(new SearchFactorParams()) },
        { "GetTransactionsExportToExcelAsync", "sheet1", """{"list":[{"amount":5,"transactionType":1,"createDate":"2024-05-01T10:00:00"}]}""", s => s.GetTransactionsExportToExcelAsync(new GetCenterTransactionRequestDto()) }
    };

    [Theory]
    [MemberData(nameof(Exports))]
    public async Task An_export_makes_a_workbook_of_the_server_list(string job, string sheet, string data, Func<IAlbenorAccountingService, Task<MemoryStream>> export)
    {
        using var scope = fx.Scope();
        // The row's data is wrapped as {"data": ...}, the envelope the service reads for all six
        // exports.
        fx.Api.Answer(200, $$$"""{"data":{{{data}}}}""");

        // The returned stream is opened as a workbook, and only the name of its first sheet is
        // checked.
        using var book = new ExcelPackage(await export(Service(scope)));
        var page = book.Workbook.Worksheets.First();
        Assert.True(sheet == page.Name, $"{job} made {page.Name}");
    }

    [Fact]
    public async Task The_transfer_and_rotation_workbooks_hold_the_columns_of_the_servers_rows()
    {
        using var scope = fx.Scope();
        // Each row carries both transfer and rotation fields, so one default answer serves both
        // exports. Row 2 lacks the destination, user and deduction fields.
        fx.Api.Answer(200, """{"data":[{"id":1,"sourceWarehouseTitle":"Main","destinationWareHouseTitle":"Ward","deliveryUserName":"Ali","warehouseTitle":"Main","deductionCount":2},{"id":2,"sourceWarehouseTitle":"Ward","warehouseTitle":"Spare","additionCount":3}]}""");

        using var transfers = new ExcelPackage(await Service(scope).ExportWareHouseTransferToExcelAsync(new GetWareHouseTransferParams()));
        var t = transfers.Workbook.Worksheets.First().Cells;
        // Server rows start at sheet row 3. Columns 1 to 4 of a transfer row hold the id, source,
        // destination and delivery user.
        Assert.Equal(("1", "Main", "Ward", "Ali", "2", "Ward"), (t[3, 1].Text, t[3, 2].Text, t[3, 3].Text, t[3, 4].Text, t[4, 1].Text, t[4, 2].Text));
        using var rotations = new ExcelPackage(await Service(scope).ExportWareHouseRotationToExcelAsync(new GetWarehouseRotationParams()));
        var r = rotations.Workbook.Worksheets.First().Cells;
        // A rotation row holds the warehouse title in column 2, the deduction in column 5 and the
        // addition in column 6. The numeric cells are read through Value and converted to decimal.
        Assert.Equal(("Main", 2m, "Spare", 3m), (r[3, 2].Text, Convert.ToDecimal(r[3, 5].Value), r[4, 2].Text, Convert.ToDecimal(r[4, 6].Value)));
    }

    [Fact]
    public async Task Tax_invoices_carry_the_center_economy_code_and_each_reception_totals_and_a_blank_code_stops_them()
    {
        // A new office keeps these center settings apart from the fixture office's.
        var office = await fx.NewOfficeAsync();
        await fx.SaveAsync(new CenterSetting { OfficeId = office.Id, Accounting = new AccountingSetting { EconomyCode = "411" } });
        var patient = await fx.SaveAsync(new Patient { User = new User { FirstName = "Ali", LastName = "Rad", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() } });
        // A cost of 1000 less discounts of 100 and 50 leaves the payable 850 that the invoice
        // totals must show.
        var reception = await fx.SaveAsync(new Reception
        {
            OfficeId = office.Id, PatientId = patient.Id, CreatorId = patient.UserId, ServicesCost = 1000, CouponDiscount = 100, CenterDiscount = 50, PayAble = 850
        });
        // The scope is opened for the new office, so the service reads that office's economy code.
        using (var scope = fx.Scope(office.Id))
        {
            fx.Api.Answer(200, """{"data":[]}""");
            await Service(scope).SendTaxInvoicesAsync(new SendTaxInvoiceRequest { ReceptionIds = [reception.Id] });
        }
        var call = fx.Api.Calls.Single();
        // The header object is found at any depth of the body, matched without regard to case.
        var header = (JObject)JObject.Parse(call.Body).Descendants().OfType<JProperty>().First(x => x.Name.Equals("header", StringComparison.OrdinalIgnoreCase)).Value;
        // The tins field carries economy code 411, tprdis the cost of 1000, and tadis and tbill
        // the payable of 850.
        Assert.Equal(("/api/tax", "411", 1000L, 850L, 850L),
            (call.Path, (string)Field(header, "tins"), (long)Field(header, "tprdis"), (long)Field(header, "tadis"), (long)Field(header, "tbill")));

        var blank = await fx.NewOfficeAsync();
        // An economy code of only whitespace counts as blank, so sending is refused even with no
        // reception ids.
        await fx.SaveAsync(new CenterSetting { OfficeId = blank.Id, Accounting = new AccountingSetting { EconomyCode = " " } });
        using (var scope = fx.Scope(blank.Id))
            await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).SendTaxInvoicesAsync(new SendTaxInvoiceRequest()));
    }

    [Fact]
    public async Task A_sale_document_debits_the_discount_and_both_insurer_shares_and_needs_a_person_with_an_object_for_the_unpaid_rest()
    {
        var insurance = await fx.SaveAsync(new Insurance { Name = "Health", CenterCode = "I-8" });
        var supplement = await fx.SaveAsync(new SupplementaryInsurance { Title = "Plus" });
        // Auto-added objects 130 and 131 tie the insurer and the supplementary insurer to
        // accounting objects.
        await fx.SaveAsync(new AccountingObject { InsuranceId = insurance.Id, OfficeId = fx.Office.Id, AutoAdded = true, AccountingObjectId = 130, Type = AccountingObjectType.Insurance });
        await fx.SaveAsync(new AccountingObject { SupplementInsuranceId = supplement.Id, OfficeId = fx.Office.Id, AutoAdded = true, AccountingObjectId = 131, Type = AccountingObjectType.SupplementInsurance });
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"accountDocumentId":62}}""");

        // The debits of 100 + 500 + 200 match the factor sum of 800, so nothing is left unpaid and
        // no person is needed.
        await Service(scope).AddSaleFactorAccountDocumentAsync(new AddSaleFactorDto
        {
            Discount = 100, InsuranceId = insurance.Id, InsuranceShareAmount = 500, SupplementInsuranceId = supplement.Id, SupplementInsuranceShareAmount = 200, FactorSum = 800
        }, 5);
        var lines = Field(JObject.Parse(fx.Api.Calls.Single().Body), "transactions");
        // The discount and the credit carry no object id. The two insurer shares go to objects 130
        // and 131.
        Assert.Equal([(0, 100L), (130, 500L), (131, 200L), (0, 800L)], lines.Select(x => ((int?)Field(x, "accountingObjectId") ?? 0, (long)Field(x, "amount"))));

        // Person 13 has no accounting objects, so the unpaid 300 cannot be filed and the add is
        // refused.
        await WithFixedAsync(new() { ["/api/AccountingPerson/13"] = """{"firstName":"Omid","accountingObjects":[]}""" }, async () =>
            await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).AddSaleFactorAccountDocumentAsync(
                new AddSaleFactorDto { Payable = 300, FactorSum = 300, AccountingPersonId = 13 }, 6)));
    }

    [Fact]
    public async Task A_sale_to_a_doctor_alone_files_the_unpaid_rest_against_the_doctor_object()
    {
        var doctor = await fx.SaveAsync(new Doctor
        {
            MedicalSystemCode = "m-1", Expertise = new Expertise { Title = "General" },
            User = new User { FirstName = "Ali", LastName = "Karimi", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() }
        });
        // The doctor's accounting object is keyed by the doctor's user id, not by the doctor id.
        await fx.SaveAsync(new AccountingObject { UserId = doctor.UserId, OfficeId = fx.Office.Id, AutoAdded = true, AccountingObjectId = 140, Type = AccountingObjectType.Doctor });
        using var scope = fx.Scope();
        fx.Api.Answer(200, """{"data":{"accountDocumentId":63}}""");

        // With no person given and nothing paid, the whole payable of 300 is owed and is filed
        // against the doctor.
        await Service(scope).AddSaleFactorAccountDocumentAsync(new AddSaleFactorDto { Payable = 300, FactorSum = 300, DoctorId = doctor.Id }, 7);
        var debt = Field(JObject.Parse(fx.Api.Calls.Single().Body), "transactions").First();
        // The first transaction is the debt line, on object 140 for 300, and its description holds
        // the doctor's full name.
        Assert.Equal((140, 300L), ((int)Field(debt, "accountingObjectId"), (long)Field(debt, "amount")));
        Assert.Contains("Ali Karimi", (string)Field(debt, "description"));
    }

    [Fact]
    public async Task The_sales_per_customer_are_read_for_the_period_with_the_center_token()
    {
        using var scope = fx.Scope();
        // The answer carries the total and one customer's line, both 900.
        fx.Api.Answer(200, """{"data":{"sum":900,"list":[{"customerName":"Ali","saleAmount":900}]}}""");

        var overview = await Service(scope).SalesOverviewByCustomerAsync(new SalesOverviewRequest { From = new DateTime(2024, 1, 1), UpTo = new DateTime(2024, 2, 1) });
        Assert.Equal((900L, "Ali", 900L), (overview.Sum, overview.List.Single().CustomerName, overview.List.Single().SaleAmount));
        var call = fx.Api.Calls.Single();
        // The call must go to the overview path with the center token the fixture supplies, sent
        // as a bearer Authorization header.
        Assert.Equal(("/api/SaleFactor/GetCustomerSalesOverview", "bearer tok"), (call.Path, call.Headers["Authorization"]));
    }
}
