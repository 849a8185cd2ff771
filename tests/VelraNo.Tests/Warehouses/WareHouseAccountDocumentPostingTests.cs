/*
 * Tests how warehouse vouchers are posted to an accounting server: releases, rotation releases and
 * receipts, transfers, purchases, sales and pharmacy sales. InitializeAsync starts a Loopback
 * server whose reply carries voucher id 9, and builds a factory whose AccountingBaseUrl points at
 * it. It also saves an office with an accounting secret key, a token expiring in a day, a bank and
 * the bank's accounting object 55. Scope opens a scope of that factory for user 1 in this office,
 * and PostedLines parses the last POST to /api/AccountDocument into (subsidiary, amount, debtor,
 * object) lines. Tests compare these with subsidiaries from Sub and with amounts worked out from
 * their inputs.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Pharmacy;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Warehouses;

/// <summary>
/// The warehouse vouchers (releases, transfers, purchases, sales and pharmacy sales) as posted to a
/// loopback accounting server, each test in an office of its own with its accounting token.
/// </summary>
[Collection("Warehouses")]
public class WareHouseAccountDocumentPostingTests(WarehousesFixture fx) : IAsyncLifetime
{
    /// <summary>
    /// The tests set its Reply and Fixed answers and read back the Calls it recorded.
    /// </summary>
    private readonly Loopback _api = new();
    /// <summary>
    /// Built in InitializeAsync from the shared factory and disposed in DisposeAsync.
    /// </summary>
    private WebApplicationFactory<Program> _factory;
    private Office _office;
    private Bank _bank;

    /// <summary>
    /// xUnit makes a new instance of the class for each test and calls this first, so each test
    /// gets its own server, office, token and bank.
    /// </summary>
    public async Task InitializeAsync()
    {
        await _api.StartAsync();
        // The default reply's accountDocumentId of 9 is what tests expect back as the returned or
        // linked voucher id.
        _api.Reply = """{"data":{"accountDocumentId":9}}""";
        // WithWebHostBuilder derives a factory from the shared one with the accounting base URL
        // set to the loopback server; only services from this factory post there.
        _factory = fx.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:AccountingBaseUrl", _api.Url));
        _office = await fx.SaveAsync(new Office { Title = "Depot", AccountingSecretKey = "key", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        await fx.SaveAsync(new CenterAccountingToken { OfficeId = _office.Id, AccessToken = "tok", ExpireDate = DateTime.Now.AddDays(1) });
        // The bank that payments name, linked on the next line to accounting object 55, the id
        // expected on bank lines.
        _bank = await fx.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = _office.Id });
        await fx.SaveAsync(new AccountingObject { BankId = _bank.Id, OfficeId = _office.Id, AccountingObjectId = 55, Type = AccountingObjectType.Bank });
    }

    public async Task DisposeAsync()
    {
        await _factory.DisposeAsync();
        await _api.DisposeAsync();
    }

    /// <summary>
    /// The claims carry user id 1 and this test's office, so services resolved here act for that
    /// office.
    /// </summary>
    private IServiceScope Scope()
    {
        var scope = _factory.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, "1"), new Claim(CustomClaimTypes.OfficeId, _office.Id.ToString())], "Bearer"))
        };
        return scope;
    }

    private static IWareHouseAccountDocumentService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IWareHouseAccountDocumentService>();

    /// <summary>The lines of the last voucher posted, as (subsidiary, amount, debtor?, accounting object).</summary>
    private List<(int Sub, decimal Amount, bool Debtor, int? Object)> PostedLines() =>
        ((JArray)JObject.Parse(_api.Calls.Last(x => x.Path == "/api/AccountDocument" && x.Method == "POST").Body).GetValue("transactions", StringComparison.OrdinalIgnoreCase))
        .Select(x => ((int)x["subsidiaryAccountId"], (decimal)x["amount"], (int)x["transactionType"] == (int)AccountTransactionType.Debtor, (int?)x["accountingObjectId"])).ToList();

    /// <summary>
    /// Expected lines use the default subsidiary id the helper gives for an action, not fixed
    /// numbers.
    /// </summary>
    private static int Sub(AccountingAction action) => AccountingHelper.GetDefaultActionSubId(action);

    /// <summary>
    /// The patient is linked to accounting object 70, the id expected on the patient's unpaid line.
    /// </summary>
    private async Task<Patient> SavePatientWithAccountAsync()
    {
        var patient = await fx.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        await fx.SaveAsync(new AccountingObject { UserId = patient.UserId, OfficeId = _office.Id, AccountingObjectId = 70, Type = AccountingObjectType.Patient });
        return patient;
    }

    [Fact]
    public async Task Releases_transfers_and_rotation_receipts_book_their_cost_against_the_warehouse_accounts_and_the_auto_flags_follow_the_setting()
    {
        var warehouse = await fx.SaveAsync(new Warehouse { Title = "Main", Department = new Department { Title = "Ward", OfficeId = _office.Id } });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Box", OfficeId = _office.Id });
        var material = await fx.SaveAsync(new Material { Name = "Gauze", MaterialUnitTypeId = unit.Id, OfficeId = _office.Id });
        // A purchase of 4 at 150 in this warehouse sets the average purchase price the transfer
        // below is valued at.
        await fx.SaveAsync(new PurchaseFactor { WareHouseId = warehouse.Id, OfficeId = _office.Id, PurchaseDate = DateTime.Today, PurchaseFactorDetails = [new() { MaterialId = material.Id, SubUnitPurchasePrice = 150, SubUnitCount = 4, ExpirationDate = DateTime.Today.AddYears(1) }] });
        // Only automatic release and sale vouchers are turned on; transfers and purchases stay
        // off, as the last assertion checks.
        await fx.SaveAsync(new CenterSetting { OfficeId = _office.Id, Accounting = new AccountingSetting { AutoAddWareHouseReleaseAccountDocument = true, AutoAddSaleFactorAccountDocument = true } });
        using var scope = Scope();

        // A release of 2 at 50 posts 100, debiting warehouse outcome and crediting warehouse with
        // no accounting object, and returns 9 from the server's reply.
        Assert.Equal(9, await Service(scope).AddWareHouseReleaseAccountDocumentAsync(new AddWareHouseReleaseDto { Materials = [new() { MaterialId = material.Id, Count = 2, UnitPrice = 50 }] }, 5));
        // Sorting debtor first keeps the comparison independent of the order the lines were posted
        // in.
        Assert.Equal([(Sub(AccountingAction.WareHouseOutCome), 100m, true, null), (Sub(AccountingAction.WareHouse), 100m, false, null)], PostedLines().OrderByDescending(x => x.Debtor));
        // The rotation release of 1 at 70 posts on the rotation pair of subsidiaries instead.
        await Service(scope).AddWareHouseReleaseAccountDocumentForWarehouseRotationAsync(new AddWareHouseReleaseDto { Materials = [new() { MaterialId = material.Id, Count = 1, UnitPrice = 70 }] }, 6);
        Assert.Equal([(Sub(AccountingAction.WareHouseOutComeTurn), 70m, true, null), (Sub(AccountingAction.WareHouseTurn), 70m, false, null)], PostedLines().OrderByDescending(x => x.Debtor));
        // A transfer is valued at the average purchase price: 3 x 150.
        await Service(scope).AddWareHouseTransferAccountDocumentAsync(new AddWarehouseTransferDto { Materials = [new() { MaterialId = material.Id, Count = 3 }] }, 7);
        // Both the debit and the credit line carry 450.
        Assert.All(PostedLines(), x => Assert.Equal(450m, x.Amount));
        // A rotation purchase of 800 turns the rotation pair around: warehouse turn is debited and
        // its outcome credited.
        await Service(scope).AddPurchaseFactorAccountDocumentForWarehouseRotationAsync(new AddPurchaseFactorDto { FactorSum = 800, PurchaseDate = DateTime.Today }, 8);
        Assert.Equal([(Sub(AccountingAction.WareHouseTurn), 800m, true, null), (Sub(AccountingAction.WareHouseOutComeTurn), 800m, false, null)], PostedLines().OrderByDescending(x => x.Debtor));

        // True for release and sale, false for transfer and purchase, following the saved setting.
        Assert.Equal((true, false, false, true), (await Service(scope).AutoAddWareHouseReleaseAccountDocumentAsync(), await Service(scope).AutoAddWareTransferAccountDocumentAsync(),
            await Service(scope).AutoAddPurchaseFactorAccountDocumentAsync(), await Service(scope).AutoAddSaleFactorAccountDocumentAsync()));
    }

    [Fact]
    public async Task A_purchase_credits_the_supplier_for_the_unpaid_rest_the_bank_for_its_payment_and_the_discount_against_the_whole_purchase()
    {
        // The server answers accounting person 12 with accounting object 44, the id the supplier's
        // line must carry.
        _api.Fixed["/api/AccountingPerson/12"] = (200, """{"firstName":"Pars","lastName":"Trade","accountingObjects":[{"id":44}]}""");
        using var scope = Scope();

        // Of 900 payable, 600 is paid from the bank, leaving 300 owed to the supplier; with the
        // 100 discount the credits make 300 + 600 + 100 = 1000, against the whole purchase
        // debited.
        await Service(scope).AddPurchaseFactorAccountDocumentAsync(new AddPurchaseFactorDto
        {
            AccountingPersonId = 12, PurchaseDate = DateTime.Today, FactorSum = 1000, Discount = 100, Payable = 900, PaymentSum = 600,
            Payments = [new FactorPayments { BankId = _bank.Id, Amount = 600 }]
        }, 3);

        // Credits come first, then 300 and 600 ahead of the rest, to match the expected order.
        Assert.Equal(
            [(Sub(AccountingAction.CashBuy), 300m, false, 44), (Sub(AccountingAction.BankWithdraw), 600m, false, 55), (Sub(AccountingAction.BuyDiscount), 100m, false, null), (Sub(AccountingAction.Buy), 1000m, true, null)],
            PostedLines().OrderBy(x => x.Debtor).ThenByDescending(x => x.Amount == 300).ThenByDescending(x => x.Amount == 600));
        // An empty purchase is refused.
        await Assert.ThrowsAsync<VelraNo.Application.Exceptions.BadRequestException>(() => Service(scope).AddPurchaseFactorAccountDocumentAsync(new AddPurchaseFactorDto(), 3));
    }

    [Fact]
    public async Task A_sale_and_a_pharmacy_sale_debit_the_bank_the_discount_and_the_patients_unpaid_rest_against_the_whole_sale()
    {
        var patient = await SavePatientWithAccountAsync();
        using var scope = Scope();
        (int, decimal, bool, int?)[] expected =
            [(Sub(AccountingAction.BankDeposit), 400m, true, 55), (Sub(AccountingAction.SaleDiscount), 100m, true, null), (Sub(AccountingAction.Partner), 500m, true, 70), (Sub(AccountingAction.Sale), 1000m, false, null)];

        // A sale of 1000 with 100 off and 400 paid by bank debits the bank 400 on object 55, the
        // discount 100 and the patient's unpaid 500 on object 70, against a 1000 sale credit.
        await Service(scope).AddSaleFactorAccountDocumentAsync(new AddSaleFactorDto
        {
            PatientId = patient.Id, FactorSum = 1000, Discount = 100, Payable = 900, Paid = 400, Payments = [new FactorPayments { BankId = _bank.Id, Amount = 400 }]
        }, 4);
        // Compared in posted order, unlike the purchase test.
        Assert.Equal(expected, PostedLines());

        // A pharmacy sale of the same amounts must post the same four lines.
        await Service(scope).AddPharmacyFactorAccountDocumentAsync(new CreatePharmacyFactorDto
        {
            PatientId = patient.Id, FactorSum = 1000, Discount = 100, Payable = 900, Paid = 400, Payments = [new FactorPayments { BankId = _bank.Id, Amount = 400 }]
        }, 4);
        Assert.Equal(expected, PostedLines());
    }

    [Fact]
    public async Task A_saved_sale_or_pharmacy_factors_voucher_carries_its_amounts_and_is_linked_to_it_once()
    {
        var patient = await SavePatientWithAccountAsync();
        var warehouse = await fx.SaveAsync(new Warehouse { Title = "Main", Department = new Department { Title = "Ward", OfficeId = _office.Id } });
        // A doctor is saved because each factor names a pharmacy doctor along with prescription
        // dates.
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = new User(), Expertise = new Expertise { Title = "e" } });
        // The two factors differ only in the Pharmacy flag; both have no lines and the amounts of
        // the sale test.
        SaleFactor Factor(bool pharmacy) => new()
        {
            OfficeId = _office.Id, WareHouseId = warehouse.Id, PatientId = patient.Id, FactorSum = 1000, Discount = 100, Payable = 900, Paid = 400,
            Payments = [new SaleFactorPayment { BankId = _bank.Id, Amount = 400 }], SaleFactorDetails = [],
            Pharmacy = pharmacy, PharmacyDoctorId = doctor.Id, PrescriptionDate = DateTime.Today, PrescriptionDeliveredDate = DateTime.Today, PrescriptionValidityDate = DateTime.Today
        };
        var sale = await fx.SaveAsync(Factor(false));
        var pharmacy = await fx.SaveAsync(Factor(true));
        using var scope = Scope();
        (int, decimal, bool, int?)[] expected =
            [(Sub(AccountingAction.BankDeposit), 400m, true, 55), (Sub(AccountingAction.SaleDiscount), 100m, true, null), (Sub(AccountingAction.Partner), 500m, true, 70), (Sub(AccountingAction.Sale), 1000m, false, null)];

        // Each service posts the voucher of a factor already saved, found by its id, with the same
        // four lines as the direct sale.
        await scope.ServiceProvider.GetRequiredService<ISaleFactorService>().CreateAccountDocumentAsync(sale.Id);
        Assert.Equal(expected, PostedLines());
        await scope.ServiceProvider.GetRequiredService<IPharmacyFactorService>().CreateAccountDocumentAsync(pharmacy.Id);
        Assert.Equal(expected, PostedLines());

        var linked = await fx.Context(scope).SaleFactors.AsNoTracking().Where(x => x.Id == sale.Id || x.Id == pharmacy.Id).Select(x => x.AccountDocumentId).ToListAsync();
        // Both factors are linked to voucher 9 from the reply.
        Assert.Equal([9, 9], linked);
        // A second voucher for a factor already linked is refused.
        await Assert.ThrowsAsync<VelraNo.Application.Exceptions.BadRequestException>(() => scope.ServiceProvider.GetRequiredService<IPharmacyFactorService>().CreateAccountDocumentAsync(pharmacy.Id));
    }

    /// <summary>Two stores of one department, five of a material bought at 120 in the first, and a transfer of two of it.</summary>
    private async Task<AddWarehouseTransferDto> TransferOfTwoAsync()
    {
        var department = await fx.SaveAsync(new Department { Title = "Ward", OfficeId = _office.Id });
        var source = await fx.SaveAsync(new Warehouse { Title = "Main", DepartmentId = department.Id });
        var target = await fx.SaveAsync(new Warehouse { Title = "Ward", DepartmentId = department.Id });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Box", OfficeId = _office.Id });
        var material = await fx.SaveAsync(new Material { Name = "Gauze", MaterialUnitTypeId = unit.Id, OfficeId = _office.Id });
        // The purchase at 120 sets the average price that values the transfer.
        await fx.SaveAsync(new PurchaseFactor { WareHouseId = source.Id, OfficeId = _office.Id, PurchaseDate = DateTime.Today, PurchaseFactorDetails = [new() { MaterialId = material.Id, SubUnitPurchasePrice = 120, SubUnitCount = 4, ExpirationDate = DateTime.Today.AddYears(1) }] });
        // One user both hands the material over and receives it.
        var user = await fx.SaveAsync(new User { FirstName = "Sima", LastName = "Razi", UniqueId = Guid.NewGuid() });
        // The source holds 5, enough for the transfer of 2.
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = source.Id, MaterialId = material.Id, InventoryCount = 5 });
        return new AddWarehouseTransferDto
        {
            SourceWareHouseId = source.Id, DestinationWareHouseId = target.Id, TransfereeUserId = user.Id, DeliveryUserId = user.Id, Materials = [new() { MaterialId = material.Id, Count = 2 }]
        };
    }

    [Fact]
    public async Task A_transfers_voucher_values_the_moved_count_once_at_the_average_purchase_price_and_is_linked_to_it()
    {
        var move = await TransferOfTwoAsync();
        using var scope = Scope();
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseTransferService>();
        // The transfer logs the move out of the source and into the target: the voucher values the move once.
        var transfer = await service.AddAsync(move);

        await service.CreateAccountDocumentAsync(transfer.Id);

        // Each line carries 2 x 120 = 240.
        Assert.All(PostedLines(), x => Assert.Equal(240m, x.Amount));
        // The transfer is linked to voucher 9 from the reply.
        Assert.Equal(9, await fx.Context(scope).WarehouseTransfers.Where(x => x.Id == transfer.Id).Select(x => x.AccountDocumentId).SingleAsync());
        // A second voucher for the same transfer is refused.
        await Assert.ThrowsAsync<VelraNo.Application.Exceptions.BadRequestException>(() => service.CreateAccountDocumentAsync(transfer.Id));
    }

    [Fact]
    public async Task A_transfer_added_while_its_vouchers_are_automatic_is_linked_to_its_voucher()
    {
        var move = await TransferOfTwoAsync();
        // With automatic transfer vouchers on, AddAsync itself posts the voucher and links it,
        // with no call to CreateAccountDocumentAsync.
        await fx.SaveAsync(new CenterSetting { OfficeId = _office.Id, Accounting = new AccountingSetting { AutoAddWareHouseTransferAccountDocument = true } });
        using var scope = Scope();

        var transfer = await scope.ServiceProvider.GetRequiredService<IWareHouseTransferService>().AddAsync(move);

        Assert.Equal(9, await fx.Context(scope).WarehouseTransfers.AsNoTracking().Where(x => x.Id == transfer.Id).Select(x => x.AccountDocumentId).SingleAsync());
    }

    [Fact]
    public async Task A_count_below_the_stock_releases_the_shortage_and_one_above_it_receives_the_surplus_each_with_its_rotation_voucher()
    {
        var warehouse = await fx.SaveAsync(new Warehouse { Title = "Main", Department = new Department { Title = "Ward", OfficeId = _office.Id } });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Box", OfficeId = _office.Id });
        var shortage = await fx.SaveAsync(new Material { Name = "Gauze", MaterialUnitTypeId = unit.Id, OfficeId = _office.Id, SalePrice = 50 });
        var surplus = await fx.SaveAsync(new Material { Name = "Tape", MaterialUnitTypeId = unit.Id, OfficeId = _office.Id, SalePrice = 30 });
        // Both materials start at 10; the count below finds 7 of the first and 12 of the second.
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = warehouse.Id, MaterialId = shortage.Id, InventoryCount = 10 });
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = warehouse.Id, MaterialId = surplus.Id, InventoryCount = 10 });
        var user = await fx.SaveAsync(new User { FirstName = "Sima", LastName = "Razi", UniqueId = Guid.NewGuid() });
        using var scope = Scope();

        // The count must set the stock to the counted numbers and record a release for the
        // shortage and a purchase factor for the surplus, both tied to this rotation.
        var count = await scope.ServiceProvider.GetRequiredService<IWareHouseRotationService>().CreateAsync(new VelraNo.Application.DTOs.Requests.WareHouseRotation.CreateWareHouseRotationDto
        {
            WarehouseId = warehouse.Id, UserId = user.Id, Date = DateTime.Today,
            Materials = [new() { MaterialId = shortage.Id, CountedNumber = 7, UnitPrice = 40 }, new() { MaterialId = surplus.Id, CountedNumber = 12, UnitPrice = 40 }]
        });

        var stock = await fx.Context(scope).WareHouseMaterials.AsNoTracking().Where(x => x.WarehouseId == warehouse.Id).ToDictionaryAsync(x => x.MaterialId, x => x.InventoryCount);
        Assert.Equal((7m, 12m), (stock[shortage.Id], stock[surplus.Id]));
        Assert.True(await fx.Context(scope).WareHouseReleases.AnyAsync(x => x.WarehouseRotationId == count.Id));
        Assert.True(await fx.Context(scope).PurchaseFactors.AnyAsync(x => x.WarehouseRotationId == count.Id));
        // Every voucher post of this test's server is gathered, since the count posts more than
        // one.
        var vouchers = _api.Calls.Where(x => x.Path == "/api/AccountDocument" && x.Method == "POST").ToList();
        // The surplus of 2 and the shortage of 3, at 40 each, on the rotation accounts.
        var lines = vouchers.SelectMany(v => ((JArray)JObject.Parse(v.Body).GetValue("transactions", StringComparison.OrdinalIgnoreCase))
            .Select(x => ((int)x["subsidiaryAccountId"], (decimal)x["amount"]))).ToList();
        // One voucher for the shortage's release and one for the surplus's receipt.
        Assert.Equal(2, vouchers.Count);
        // 2 x 40 = 80 and 3 x 40 = 120, each as a debit and a credit line; the sale prices of 50
        // and 30 do not enter the amounts.
        Assert.Equal([80m, 80m, 120m, 120m], lines.Select(x => x.Item2).Order());
        // Every line is on one of the two rotation subsidiaries.
        Assert.All(lines, x => Assert.Contains(x.Item1, new[] { Sub(AccountingAction.WareHouseTurn), Sub(AccountingAction.WareHouseOutComeTurn) }));
    }
}
