/*
 * Drives each method of the accounting API client against a local loopback server, checking the
 * request each one sends and how it reads the reply. AccountingApiFixture starts the loopback
 * server, then builds the app with its accounting base URL pointed at that server, and gives the
 * client out from the app's services. Every test goes through Ask or Send. Ask sets a 200 answer,
 * runs one client job and requires exactly one recorded call with the expected method and path.
 * Send does the same with an empty JSON answer and returns the recorded call, so its headers, body
 * or query can be read. The last test sets error statuses and Drop to check the exceptions the
 * client raises.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Accounting;

/// <summary>The start with its accounting server address pointed at a loopback server whose answers the tests set.</summary>
public sealed class AccountingApiFixture : IAsyncLifetime
{
    /// <summary>
    /// One instance serves every test of the class through IClassFixture, so whatever a test sets
    /// on it stays for later tests; this is why the last test sets Drop back to false.
    /// </summary>
    public Loopback Api { get; } = new();
    /// <summary>
    /// Null until InitializeAsync has run, so Client can only be read after that.
    /// </summary>
    public WebApplicationFactory<Program> Factory { get; private set; }
    /// <summary>
    /// Resolved from the app's root provider on every read, so tests get whatever instance the
    /// app's registration hands out; the fixture holds no client of its own.
    /// </summary>
    public IAlbenorAccountingApiService Client => Factory.Services.GetRequiredService<IAlbenorAccountingApiService>();

    public async Task InitializeAsync()
    {
        // The loopback server is started first because its Url is written into the app's settings
        // just below.
        await Api.StartAsync();
        // The connection string names a database used only by these tests. When
        // VELRANO_TEST_DB_SUFFIX is unset, interpolating the null value adds nothing, so the name
        // is velrano_accounting_client. Setting:AccountingBaseUrl is the address the client's
        // requests go to, here the loopback server whose recorded calls the tests read.
        Factory = ExternalServicesFixture.Start(b => b
            .UseSetting("ConnectionStrings:VelraNoConnection", $"Host=127.0.0.1;Port=5432;Database=velrano_accounting_client{Environment.GetEnvironmentVariable("VELRANO_TEST_DB_SUFFIX")};Username=velrano;Password=velrano")
            .UseSetting("Setting:AccountingBaseUrl", Api.Url));
    }

    public async Task DisposeAsync()
    {
        // The app is disposed before the loopback server it was configured to call, which is the
        // reverse of the start order.
        await Factory.DisposeAsync();
        await Api.DisposeAsync();
    }
}

/// <summary>
/// Each job of the accounting API client: the method and path the server receives, and the answer
/// mapped back (from the envelope's data, or from the whole body where the job reads it so).
/// </summary>
public class AccountingApiClientTests(AccountingApiFixture fx) : IClassFixture<AccountingApiFixture>
{
    /// <summary>
    /// One enveloped object whose data holds every field that any data-mapped result in these tests
    /// reads, each set to 7 or "n7". One answer therefore serves ids, balances, serial numbers,
    /// names, titles, codes, the errorMassage field and tokens alike. Its errors array is empty.
    /// </summary>
    private const string Data = """{"data":{"id":7,"accountDocumentId":7,"balance":7,"trackingSerialNumber":7,"accountingObjectId":7,"name":"n7","title":"n7","code":"n7","errorMassage":"n7","token":"n7"},"errors":[]}""";
    /// <summary>
    /// An unenveloped body for jobs that read the whole reply rather than its data field; id, name
    /// and message are the fields those results are checked on.
    /// </summary>
    private const string Body = """{"id":7,"name":"n7","message":"n7"}""";
    /// <summary>
    /// An enveloped one-item array, so list results are checked with Single and by their one item's
    /// id or accountingObjectId of 7.
    /// </summary>
    private const string DataList = """{"data":[{"id":7,"accountingObjectId":7,"name":"n7"}],"errors":[]}""";
    /// <summary>
    /// An enveloped page: data holds list and pagination, and paged results expose the one-item
    /// List.
    /// </summary>
    private const string DataPage = """{"data":{"list":[{"id":7}],"pagination":{"totalCount":1}},"errors":[]}""";
    /// <summary>
    /// The same page without the envelope, for jobs that read the page straight from the body:
    /// installments, checks and accounting persons.
    /// </summary>
    private const string BodyPage = """{"list":[{"id":7}],"pagination":{"totalCount":1}}""";

    /// <summary>
    /// Runs one client job against a 200 answer with the given body and returns the job's result
    /// for the caller to check. Assert.Single fails if the job sent more than one request or if
    /// Calls still holds an earlier one. Method and path are compared as one string, such as "POST
    /// /api/Check" against what arrived, so a failure shows both parts side by side.
    /// </summary>
    private async Task<T> Ask<T>(string method, string path, string answer, Func<IAlbenorAccountingApiService, Task<T>> job)
    {
        fx.Api.Answer(200, answer);
        var result = await job(fx.Client);
        var call = Assert.Single(fx.Api.Calls);
        Assert.Equal($"{method} {path}", $"{call.Method} {call.Path}");
        return result;
    }

    /// <summary>
    /// For jobs whose result is not examined: the answer is an empty JSON object, the job's own
    /// result is dropped, and the recorded call is returned so the test can read its headers, body
    /// or query. The lambda reads Calls.Single() after the job finishes, before Ask makes its own
    /// check, and both expect the same single call.
    /// </summary>
    private Task<Loopback.Call> Send(string method, string path, Func<IAlbenorAccountingApiService, Task> job) =>
        Ask(method, path, "{}", async c => { await job(c); return fx.Api.Calls.Single(); });

    [Fact]
    public async Task A_center_is_registered_without_the_token_header()
    {
        // Registering a center is sent without an Authorization header, unlike the token-taking
        // jobs below.
        Assert.NotNull(await Ask("POST", "/api/Accounting/RegisterCenter", Data, c => c.RegisterCenterAsync(new("c", "d", "u"))));
        Assert.False(fx.Api.Calls.Single().Headers.ContainsKey("Authorization"));
        // The body check ignores case, so it passes whether the serializer writes CenterName or
        // centerName; "c" is the first constructor argument.
        Assert.Contains("\"CenterName\":\"c\"", fx.Api.Calls.Single().Body, StringComparison.OrdinalIgnoreCase);
    }

    [Fact]
    public async Task Accounting_objects_are_added_changed_paged_weighed_and_ranked()
    {
        Assert.NotNull(await Ask("POST", "/api/AccountingObject", Data, c => c.AddAccountingObjectAsync(new() { AccessToken = "t" })));
        // The request's AccessToken "t" is sent as "bearer t" with a lowercase scheme; the
        // comparison is exact, so "Bearer t" would fail here.
        Assert.Equal("bearer t", fx.Api.Calls.Single().Headers["Authorization"]);
        // The request's Id 5 is placed in the path of the PUT.
        await Send("PUT", "/api/AccountingObject/5", c => c.UpdateAccountingObjectAsync(new() { Id = 5 }));
        Assert.Single((await Ask("POST", "/api/AccountingObject/GetAccountingObjects", DataPage, c => c.GetAccountingObjectsAsync(new()))).List);
        // Balance is read from the data envelope, where Data sets it to 7.
        Assert.Equal(7, (await Ask("POST", "/api/AccountingObject/GetAccountingObjectBalance", Data, c => c.GetAccountingObjectBalanceAsync(new()))).Balance);
        Assert.Equal(7, (await Ask("POST", "/api/AccountingObject/GetWidelyUsedAccountingObjects", DataList, c => c.GetWidelyUsedAccountingObjectsAsync(new()))).Single().AccountingObjectId);
    }

    [Fact]
    public async Task Account_documents_are_filed_changed_revoked_read_removed_and_reordered()
    {
        // AccountDocumentId is read from data.accountDocumentId, which Data also sets to 7.
        Assert.Equal(7, (await Ask("POST", "/api/AccountDocument", Data, c => c.AddAccountDocumentAsync(new()))).AccountDocumentId);
        // Unlike the other updates in these tests, the account document update's expected path
        // carries no id, although the request has Id 5.
        Assert.NotNull(await Ask("PUT", "/api/AccountDocument", Data, c => c.UpdateAccountDocumentAsync(new() { Id = 5 })));
        await Send("POST", "/api/AccountDocument/Revoke", c => c.RevokeAccountDocumentAsync(new()));
        Assert.Equal(7, (await Ask("POST", "/api/AccountDocument/GetDocumentTypes", DataList, c => c.GetAccountDocumentTypesAsync(new()))).Single().Id);
        Assert.Equal(7, (await Ask("POST", "/api/AccountDocument/GetAccountingDocumentStatus", DataList, c => c.GetAccountDocumentStatusAsync(new()))).Single().Id);
        Assert.Equal(7, (await Ask("POST", "/api/AccountDocument/GetDocuments", DataPage, c => c.GetAccountDocumentsAsync(new()))).List.Single().Id);
        // The id comes after a literal id segment: /GetDocumentById/id/5.
        Assert.Equal(7, (await Ask("GET", "/api/AccountDocument/GetDocumentById/id/5", Data, c => c.GetAccountDocumentByIdAsync(new() { AccountDocumentId = 5 }))).Id);
        // FromApp is sent as a header; true arrives as "True" because that is what bool.ToString
        // gives.
        var deleted = await Send("DELETE", "/api/AccountDocument/5", c => c.DeleteAccountDocumentAsync(new() { AccountDocumentId = 5, FromApp = true }));
        Assert.Equal("True", deleted.Headers["FromApp"]);
        // FinancialYearId 3 fills the financialYear segment of a GET, and the answer's
        // trackingSerialNumber of 7 comes back.
        Assert.Equal(7, (await Ask("GET", "/api/AccountDocument/GetAccountDocumentLastInfo/financialYear/3", Data,
            c => c.GetLatestAccountDocumentInfoAsync(new() { FinancialYearId = 3 }))).TrackingSerialNumber);
        // The reorder route carries the financial year in the same way, but as a POST whose answer
        // is not read.
        await Send("POST", "/api/AccountDocument/ReOrderByDate/financialYear/3", c => c.ReOrderAccountDocumentsAsync(new() { FinancialYearId = 3 }));
        Assert.Equal(7, (await Ask("POST", "/api/AccountDocument/ReceiptAndPayment", Data, c => c.AddReceiptAndPaymentDocumentAsync(new()))).AccountDocumentId);
    }

    [Fact]
    public async Task The_account_plan_is_kept_general_accounts_groups_subsidiaries_and_ledgers()
    {
        Assert.NotNull(await Ask("POST", "/api/generalAccount", Data, c => c.CreateGeneralAccountAsync(new())));
        await Send("PUT", "/api/generalAccount/5", c => c.UpdateGeneralAccountAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/generalAccount/5", c => c.DeleteGeneralAccountAsync(new() { Id = 5 }));
        Assert.NotNull(await Ask("POST", "/api/subsidiaryAccount", Data, c => c.CreateSubsidiaryAccountAsync(new())));
        // The subsidiary account update is a POST to the id route, not a PUT as for general
        // accounts above.
        Assert.NotNull(await Ask("POST", "/api/subsidiaryAccount/5", Data, c => c.UpdateSubsidiaryAccountAsync(new() { Id = 5 })));
        await Send("DELETE", "/api/subsidiaryAccount/5", c => c.DeleteSubsidiaryAccountAsync(new() { Id = 5 }));
        Assert.Single(await Ask("POST", "/api/Account/GetAccountsTree", DataList, c => c.GetAccountsTreeAsync(new())));
        // Group creation reads the unenveloped Body, while general and subsidiary account creation
        // read Data.
        Assert.NotNull(await Ask("POST", "/api/generalAccountGroup", Body, c => c.CreateGeneralAccountGroupAsync(new())));
        await Send("PUT", "/api/generalAccountGroup/5", c => c.UpdateGeneralAccountGroupAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/generalAccountGroup/5", c => c.DeleteGeneralAccountGroupAsync(new() { Id = 5 }));
        // Group types are read with a GET on the same /api/generalAccountGroup route that creation
        // POSTs to; only the method tells the two apart.
        Assert.Single(await Ask("GET", "/api/generalAccountGroup", DataList, c => c.GetGeneralAccountGroupTypes(new())));
        Assert.Single(await Ask("GET", "/api/AccountType", DataList, c => c.GetAccountTypes(new())));
        // Ledger updates are POSTed to the collection route with no id.
        await Send("POST", "/api/SubsidiaryAccountLedger", c => c.UpdateSubsidiaryAccountLedgerAsync(new()));
        Assert.Single(await Ask("GET", "/api/SubsidiaryAccountLedger", DataList, c => c.GetSubsidiaryAccountLedgerAsync(new() { Search = "s", OrderNumber = 2 })));
        // The query is compared exactly, so this check fixes both the order, Search then
        // OrderNumber, and the case of the names.
        Assert.Equal("?Search=s&OrderNumber=2", fx.Api.Calls.Single().Query);
        await Send("DELETE", "/api/SubsidiaryAccountLedger/5", c => c.DeleteSubsidiaryAccountLedgerAsync(new() { Id = 5 }));
    }

    [Fact]
    public async Task Transactions_and_reports_are_asked_of_their_routes()
    {
        // TransactionGroupId 3 is the last path segment.
        Assert.Single(await Ask("GET", "/api/TransactionType/GetTransactionTypes/3", DataList, c => c.GetTransactionTypes(new() { TransactionGroupId = 3 })));
        Assert.Equal(7, (await Ask("POST", "/api/Transactions/Get", DataPage, c => c.GetTransactionsAsync(new()))).List.Single().Id);
        // skipPagination: true switches the route from /Transactions/Get to /Transactions/GetAll;
        // the reply is still read as a page.
        Assert.Single((await Ask("POST", "/api/Transactions/GetAll", DataPage, c => c.GetTransactionsAsync(new(), skipPagination: true))).List);
        Assert.NotNull(await Ask("POST", "/api/Report/GetBrowseAccountReport", Data, c => c.BrowseAccountAsync(new())));
        // Report routes are all POSTs. The paged reports read DataPage, and the others only need a
        // non-null result from Data.
        Assert.Single((await Ask("POST", "/api/Report/GetNewsPaperReport", DataPage, c => c.GetNewsPaperAsync(new()))).List);
        Assert.NotNull(await Ask("POST", "/api/Report/GetBalanceDetailSheetReport", Data, c => c.GetBalanceDetailSheetAsync(new())));
        Assert.Single((await Ask("POST", "/api/Report/GeneralLedger", DataPage, c => c.GetGeneralLedgerAsync(new()))).List);
        Assert.NotNull(await Ask("POST", "/api/Report/GetFourColumnsBalanceDetailSheetReport", Data, c => c.GetFourColumnsBalanceDetailsSheetAsync(new())));
        Assert.NotNull(await Ask("POST", "/api/Report/GetTwoColumnsBalanceDetailsSheet", Data, c => c.GetTwoColumnsBalanceDetailsSheetAsync(new())));
        Assert.NotNull(await Ask("POST", "/api/Report/GetProfitAndLossStatement", Data, c => c.GetProfitAndLossStatementAsync(new())));
        Assert.Single((await Ask("POST", "/api/Report/AccountBookReport", DataPage, c => c.GetAccountBookAsync(new()))).List);
    }

    [Fact]
    public async Task Financial_years_are_opened_changed_removed_listed_and_closed()
    {
        // Financial year creation reads the unenveloped Body.
        Assert.NotNull(await Ask("POST", "/api/FinancialYear", Body, c => c.CreateFinancialYearAsync(new())));
        await Send("PUT", "/api/FinancialYear/5", c => c.UpdateFinancialYearAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/FinancialYear/5", c => c.DeleteFinancialYearAsync(new() { Id = 5 }));
        Assert.Single(await Ask("GET", "/api/FinancialYear", DataList, c => c.GetFinancialYearAsync(new() { Search = "s", Page = 2, Size = "9" })));
        // Size is a string on the request, yet it appears as Size=9 just like the numeric Page;
        // the exact match fixes the order Search, Page, Size.
        Assert.Equal("?Search=s&Page=2&Size=9", fx.Api.Calls.Single().Query);
        // Closing a year returns a string rather than an object. The string fields of Body are all
        // "n7", so this checks that a field of the whole body comes back, with no envelope
        // involved.
        Assert.Equal("n7", await Ask("POST", "/api/FinancialYear/Close", Body, c => c.CloseFinancialYearAsync(new())));
    }

    [Fact]
    public async Task Installments_and_checks_are_kept_paid_and_listed()
    {
        Assert.NotNull(await Ask("POST", "/api/Installment", Body, c => c.CreateInstallmentAsync(new())));
        await Send("PUT", "/api/Installment/5", c => c.UpdateInstallmentAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/Installment/5", c => c.DeleteInstallmentAsync(new() { Id = 5 }));
        // Installment, check and person lists read BodyPage, a page with no envelope.
        Assert.Single((await Ask("GET", "/api/Installment", BodyPage, c => c.GetInstallmentsAsync(new()))).List);
        // Paying posts to its own route, /api/PayedInstallment, not to one under /api/Installment.
        Assert.NotNull(await Ask("POST", "/api/PayedInstallment", Body, c => c.PayInstallmentAsync(new())));
        Assert.Equal(7, (await Ask("GET", "/api/Installment/FeaturedInstallments", DataList, c => c.GetFeatureInstallmentsAsync(new()))).Single().AccountingObjectId);
        Assert.Equal(7, (await Ask("GET", "/api/Installment/OverdueInstallments", DataList, c => c.GetOverdueInstallmentsAsync(new()))).Single().AccountingObjectId);
        Assert.NotNull(await Ask("POST", "/api/Check", Body, c => c.CreateCheckAsync(new())));
        await Send("PUT", "/api/Check/5", c => c.UpdateCheckAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/Check/5", c => c.DeleteCheckAsync(new() { Id = 5 }));
        Assert.Single((await Ask("GET", "/api/Check", BodyPage, c => c.GetChecksAsync(new() { Search = "s", CenterId = 4 }))).List);
        // Only CenterId=4 must be in the query; Contains leaves the order and the Search part
        // unchecked.
        Assert.Contains("CenterId=4", fx.Api.Calls.Single().Query);
        Assert.Single(await Ask("GET", "/api/CheckStatus", DataList, c => c.GetCheckStatusAsync(new())));
    }

    [Fact]
    public async Task Accounting_persons_are_kept_with_their_types_phones_and_addresses()
    {
        // Id is read from the unenveloped Body; the header check below shows that person creation
        // sends its AccessToken as a bearer header too.
        Assert.Equal(7, (await Ask("POST", "/api/AccountingPerson", Body, c => c.CreateAccountingPersonAsync(new() { AccessToken = "t" }))).Id);
        Assert.Equal("bearer t", fx.Api.Calls.Single().Headers["Authorization"]);
        await Send("PUT", "/api/AccountingPerson/5", c => c.UpdateAccountingPersonAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/AccountingPerson/5", c => c.DeleteAccountingPersonAsync(new() { Id = 5 }));
        Assert.Single((await Ask("GET", "/api/AccountingPerson", BodyPage, c => c.GetAccountingPersonsAsync(new()))).List);
        // Name is read from the body's name field.
        Assert.Equal("n7", (await Ask("GET", "/api/AccountingPerson/5", Body, c => c.GetAccountingPersonByIdAsync(new() { Id = 5 }))).Name);
        Assert.Single(await Ask("GET", "/api/AccountingPersonBaseType", DataList, c => c.GetGetAccountingPersonBaseTypesAsync(new())));
        Assert.Single(await Ask("GET", "/api/AccountingPersonSubType", DataList, c => c.GetGetAccountingPersonSubTypesAsync(new())));
        // The person id is a separate argument that lands in the path; the phone number must
        // appear somewhere in the JSON body.
        var phone = await Send("POST", "/api/AccountingPerson/5/Phone", c => c.CreateAccountingPersonPhoneAsync(5, new() { PhoneNumber = "0912" }));
        Assert.Contains("0912", phone.Body);
        // Addresses follow the same shape under /Address; only the route is checked.
        await Send("POST", "/api/AccountingPerson/5/Address", c => c.CreateAccountingPersonAddressAsync(5, new() { City = "Yazd" }));
    }

    [Fact]
    public async Task Tax_details_are_kept_read_and_invoices_sent()
    {
        await Send("POST", "/api/tax/UpdateTaxInfo", c => c.UpdateTaxInfoAsync(new()));
        Assert.NotNull(await Ask("GET", "/api/tax/TaxInfo", Body, c => c.GetTaxInfoAsync(new() { OrderNumber = 3, TaxCompanyType = "k" })));
        // The tax info query uses the lowercase name orderNumber, unlike OrderNumber in the ledger
        // query above; Contains checks only that part.
        Assert.Contains("orderNumber=3", fx.Api.Calls.Single().Query);
        // The invoice request is built from an empty collection; the reply is still read as a list
        // from DataList.
        Assert.Single(await Ask("POST", "/api/tax", DataList, c => c.SendTaxInvoiceAsync(new([]))));
    }

    [Fact]
    public async Task Warehouses_are_kept_listed_and_their_stock_inquired()
    {
        Assert.NotNull(await Ask("POST", "/api/WareHouse", Data, c => c.AddWareHouseAsync(new())));
        await Send("PUT", "/api/WareHouse/5", c => c.UpdateWareHouseAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/WareHouse/5", c => c.DeleteWareHouseAsync(new() { Id = 5 }));
        // Title is read from data.title.
        Assert.Equal("n7", (await Ask("GET", "/api/WareHouse/5", Data, c => c.GetWareHousesByIdAsync(new() { Id = 5 }))).Title);
        Assert.Single((await Ask("POST", "/api/WareHouse/list", DataPage, c => c.GetWareHousesAsync(new()))).List);
        // Page number and size are optional arguments. When given, they become pageNumber and
        // pageSize in the query, in that order; the call above without them reaches the same
        // route.
        Assert.Single((await Ask("POST", "/api/WareHouse/list", DataPage, c => c.GetWareHousesAsync(new(), 2, 9))).List);
        Assert.Equal("?pageNumber=2&pageSize=9", fx.Api.Calls.Single().Query);
        // The data here is a bare number read as a decimal. The m suffix makes the expected value
        // a decimal, so Assert.Equal compares like types.
        Assert.Equal(4.5m, await Ask("GET", "/api/WareHouse/InventoryInquiryByWareHouse", """{"data":4.5}""", c => c.GetWareHouseInventoryByWareHouse(new() { WareHouseId = 3 })));
        Assert.Equal(4.5m, await Ask("GET", "/api/WareHouse/InventoryInquiryByDepartment", """{"data":4.5}""", c => c.InventoryInquiryByDepartment(new() { DepartmentId = 3 })));
        // Inquiry by center is a POST, while the inquiries by warehouse and by department are
        // GETs.
        Assert.Equal(4.5m, await Ask("POST", "/api/WareHouse/InventoryInquiryByCenter", """{"data":4.5}""", c => c.InventoryInquiryByCenter(new() { CenterId = 3 })));
    }

    [Fact]
    public async Task Warehouse_transfers_rotations_and_releases_are_kept_and_read()
    {
        // Transfers, rotations and releases each read Id from data.id.
        Assert.Equal(7, (await Ask("POST", "/api/WareHouseTransfer", Data, c => c.AddWareHouseTransferAsync(new()))).Id);
        await Send("PUT", "/api/WareHouseTransfer/5", c => c.UpdateWareHouseTransferAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/WareHouseTransfer/5", c => c.DeleteWareHouseTransferAsync(new() { Id = 5 }));
        Assert.Equal(7, (await Ask("GET", "/api/WareHouseTransfer/5", Data, c => c.GetWareHouseTransfersByIdAsync(new() { Id = 5 }))).Id);
        Assert.Single(await Ask("POST", "/api/WareHouseTransfer/list", DataList, c => c.GetWareHouseTransfersAsync(new())));
        Assert.Equal(7, (await Ask("POST", "/api/WareHouseRotation", Data, c => c.AddWareHouseRotationAsync(new()))).Id);
        await Send("PUT", "/api/WareHouseRotation/5", c => c.UpdateWareHouseRotationAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/WareHouseRotation/5", c => c.DeleteWareHouseRotationAsync(new() { Id = 5 }));
        Assert.NotNull(await Ask("GET", "/api/WareHouseRotation/5", Data, c => c.GetWareHouseRotationByIdAsync(new() { Id = 5 })));
        Assert.Single(await Ask("POST", "/api/WareHouseRotation/list", DataList, c => c.GetWareHouseRotationsAsync(new())));
        Assert.Equal(7, (await Ask("POST", "/api/WareHouseRelease", Data, c => c.AddWareHouseReleaseAsync(new()))).Id);
        await Send("PUT", "/api/WareHouseRelease/5", c => c.UpdateWareHouseReleaseAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/WareHouseRelease/5", c => c.DeleteWareHouseReleaseAsync(new() { Id = 5 }));
        // Release lists are read from DataList and checked on their one item's id.
        Assert.Equal(7, (await Ask("POST", "/api/WareHouseRelease/list", DataList, c => c.GetWareHouseReleasesAsync(new()))).Single().Id);
        Assert.Equal(7, (await Ask("GET", "/api/WareHouseRelease/5", Data, c => c.GetWareHouseReleaseByIdAsync(new() { Id = 5 }))).Id);
    }

    [Fact]
    public async Task Materials_are_kept_listed_by_warehouse_department_and_signature_and_limited()
    {
        Assert.NotNull(await Ask("POST", "/api/Material", Data, c => c.AddMaterialAsync(new())));
        await Send("PUT", "/api/Material/5", c => c.UpdateMaterialAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/Material/5", c => c.DeleteMaterialAsync(new() { Id = 5 }));
        Assert.Equal(7, (await Ask("POST", "/api/Material/list", DataList, c => c.GetMaterialsAsync(new()))).Single().Id);
        Assert.Equal(7, (await Ask("POST", "/api/WarehouseMaterial/list", DataList, c => c.GetWarehouseMaterialsAsync(new()))).Single().Id);
        // GetWarehouseMaterials is called through the concrete AlbenorAccountingApiService and
        // reaches the same POST route as GetWarehouseMaterialsAsync above.
        Assert.Equal(7, (await Ask("POST", "/api/WarehouseMaterial/list", DataList, c => ((VelraNo.Infrastructure.ExternalServices.AlbenorAccounting.AlbenorAccountingApiService)c).GetWarehouseMaterials(new()))).Single().Id);
        Assert.Equal(7, (await Ask("POST", "/api/Department/Material/List", DataList, c => c.GetDepartmentMaterialsAsync(new()))).Single().Id);
        // This select-list route differs from the warehouse material route above only by the
        // capital L of List; the path comparison is exact, so both spellings are pinned.
        Assert.Equal(7, (await Ask("POST", "/api/WarehouseMaterial/List", DataList, c => c.GetWareHouseMaterialsSelectList(new()))).Single().Id);
        Assert.NotNull(await Ask("GET", "/api/Material/5", Data, c => c.GetMaterialByIdAsync(new() { Id = 5 })));
        // MaterialId 4 goes into the path of a PUT whose reply is read as a list.
        Assert.Single(await Ask("PUT", "/api/MaterialSetting/OrderLimit/4", DataList, c => c.UpdateOrderLimit(new() { MaterialId = 4 })));
        Assert.Equal(7, (await Ask("GET", "/api/MaterialBySignature/get", DataList,
            c => c.GetMaterialBySignaturesAsync(new() { DepartmentId = 3, InsuranceType = "k" }))).Single().Id);
        // The query is compared exactly: DepartmentId first, then InsuranceType.
        Assert.Equal("?DepartmentId=3&InsuranceType=k", fx.Api.Calls.Single().Query);
    }

    [Fact]
    public async Task Material_unit_types_groups_custom_codes_and_insurance_amounts_are_kept_and_read()
    {
        Assert.NotNull(await Ask("POST", "/api/MaterialUnitType", Data, c => c.AddMaterialUnitTypeAsync(new())));
        await Send("PUT", "/api/MaterialUnitType/5", c => c.UpdateMaterialUnitTypeAsync(new() { Id = 5 }));
        // Toggle is a PUT with the id after a Toggle segment.
        await Send("PUT", "/api/MaterialUnitType/Toggle/5", c => c.ToggleMaterialUnitTypeAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/MaterialUnitType/5", c => c.DeleteMaterialUnitTypeAsync(new() { Id = 5 }));
        Assert.Single(await Ask("POST", "/api/MaterialUnitType/list", DataList, c => c.GetMaterialUnitTypesAsync(new())));
        Assert.NotNull(await Ask("GET", "/api/MaterialUnitType/5", Data, c => c.GetMaterialUnitTypeByIdAsync(new() { Id = 5 })));
        Assert.NotNull(await Ask("POST", "/api/MaterialGroup", Data, c => c.AddMaterialGroupAsync(new())));
        await Send("PUT", "/api/MaterialGroup/5", c => c.UpdateMaterialGroupAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/MaterialGroup/5", c => c.DeleteMaterialGroupAsync(new() { Id = 5 }));
        // Group lists are POSTed to /table, not to /list as unit type lists are.
        Assert.Single(await Ask("POST", "/api/MaterialGroup/table", DataList, c => c.GetMaterialGroupsAsync(new())));
        Assert.NotNull(await Ask("GET", "/api/MaterialGroup/5", Data, c => c.GetMaterialGroupByIdAsync(new() { Id = 5 })));
        Assert.Equal(7, (await Ask("POST", "/api/MaterialCustomCode", Data, c => c.AddMaterialCustomCodeAsync(new()))).Id);
        await Send("PUT", "/api/MaterialCustomCode/5", c => c.UpdateMaterialCustomCodeAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/MaterialCustomCode/5", c => c.DeleteMaterialCustomCodeAsync(new() { Id = 5 }));
        // Code comes from data.code, and Name below comes from the list item's name; both are
        // "n7".
        Assert.Equal("n7", (await Ask("GET", "/api/MaterialCustomCode/5", Data, c => c.GetMaterialCustomCodesByIdAsync(new() { Id = 5 }))).Code);
        Assert.Equal("n7", (await Ask("POST", "/api/MaterialCustomCode/table", DataList, c => c.GetMaterialCustomCodesAsync(new()))).Single().Name);
        Assert.NotNull(await Ask("POST", "/api/MaterialInsuranceAmount", Data, c => c.AddMaterialInsuranceAmountAsync(new())));
        await Send("PUT", "/api/MaterialInsuranceAmount/5", c => c.UpdateMaterialInsuranceAmountAsync(new() { Id = 5 }));
        await Send("DELETE", "/api/MaterialInsuranceAmount/5", c => c.DeleteMaterialInsuranceAmountAsync(new() { Id = 5 }));
        Assert.Equal(7, (await Ask("POST", "/api/MaterialInsuranceAmount/table", DataList, c => c.GetMaterialInsuranceAmountsAsync(new()))).Single().Id);
        Assert.NotNull(await Ask("GET", "/api/MaterialInsuranceAmount/5", Data, c => c.GetMaterialInsuranceAmountByIdAsync(new() { Id = 5 })));
    }

    [Fact]
    public async Task Sale_factors_are_kept_tied_to_their_document_overviewed_and_read()
    {
        // Adding a sale factor returns the errorMassage field of data, which is spelled this way
        // in both the JSON and the result property.
        Assert.Equal("n7", (await Ask("POST", "/api/SaleFactor", Data, c => c.AddSaleFactorAsync(new()))).ErrorMassage);
        await Send("PUT", "/api/SaleFactor/5", c => c.UpdateSaleFactorAsync(new() { Id = 5 }));
        // Id 5 forms the path; AccDocumentId 8 is not part of the path, so this route check does
        // not cover it.
        await Send("POST", "/api/SaleFactor/SetAccId/5", c => c.SetAccountDocumentForSaleFactorAsync(new() { Id = 5, AccDocumentId = 8 }));
        // The three sales overviews are GETs read from Data.
        Assert.NotNull(await Ask("GET", "/api/SaleFactor/GetCustomerSalesOverview", Data, c => c.SalesOverviewByCustomerAsync(new())));
        Assert.NotNull(await Ask("GET", "/api/SaleFactor/GetCustomerMaterialOverview", Data, c => c.SalesOverviewByMaterialAsync(new())));
        Assert.NotNull(await Ask("GET", "/api/SaleFactor/GetCustomerProfitAndLossOverview", Data, c => c.SalesOverviewByProfitAndLossAsync(new())));
        Assert.Equal(7, (await Ask("GET", "/api/SaleFactor/5", Data, c => c.GetSaleFactorByIdAsync(new() { Id = 5 }))).Id);
        Assert.Single(await Ask("POST", "/api/SaleFactor/table", DataList, c => c.GetSaleFactorsAsync(new())));
        await Send("DELETE", "/api/SaleFactor/5", c => c.DeleteSaleFactorAsync(new() { Id = 5 }));
    }

    [Fact]
    public async Task The_token_taking_reads_ask_the_get_routes_with_the_filters_that_are_set()
    {
        // The overloads below take a CancellationToken; None is passed because nothing in this
        // test cancels.
        var none = CancellationToken.None;
        // These overloads are reached through the concrete client, so a local function casts the
        // interface on each call.
        VelraNo.Infrastructure.ExternalServices.AlbenorAccounting.AlbenorAccountingApiService Api(IAlbenorAccountingApiService c) => (VelraNo.Infrastructure.ExternalServices.AlbenorAccounting.AlbenorAccountingApiService)c;
        Assert.Equal(7, (await Ask("GET", "/api/Material/get", DataList, c => Api(c).GetMaterialsAsync(new() { ClinicId = 2, Name = "" }, none))).Single().Id);
        // An empty Name is still sent, as Name= with no value after it, following ClinicId=2.
        Assert.Equal("?ClinicId=2&Name=", fx.Api.Calls.Single().Query);
        // The custom code list read with a token is a POST to /get, while the other reads in this
        // test are GETs.
        Assert.Equal("n7", (await Ask("POST", "/api/MaterialCustomCode/get", DataList, c => Api(c).GetMaterialCustomCodesAsync(new(), none))).Single().Name);
        // By-id reads with a token put a GetById segment before the id, unlike
        // /MaterialCustomCode/5 in the earlier test.
        Assert.Equal("n7", (await Ask("GET", "/api/MaterialCustomCode/GetById/5", Data, c => Api(c).GetMaterialCustomCodeByIdAsync(new() { Id = 5 }, none))).Code);
        Assert.Single(await Ask("GET", "/api/MaterialGroup/get", DataList, c => Api(c).GetMaterialGroupsAsync(new() { DepartmentId = 3 }, none)));
        Assert.Equal("?DepartmentId=3", fx.Api.Calls.Single().Query);
        Assert.NotNull(await Ask("GET", "/api/MaterialGroup/GetById/5", Data, c => Api(c).GetMaterialGroupByIdAsync(new() { Id = 5 }, none)));
        Assert.Equal(7, (await Ask("GET", "/api/MaterialInsuranceAmount/get", DataList, c => Api(c).GetMaterialInsuranceAmountsAsync(new(), none))).Single().Id);
        Assert.NotNull(await Ask("GET", "/api/MaterialInsuranceAmount/GetById/5", Data, c => Api(c).GetMaterialInsuranceAmountByIdAsync(new() { Id = 5 }, none)));
        Assert.Single(await Ask("GET", "/api/MaterialUnitType/get", DataList, c => Api(c).GetMaterialUnitTypesAsync(new(), none)));
        Assert.NotNull(await Ask("GET", "/api/MaterialUnitType/GetById/5", Data, c => Api(c).GetMaterialUnitTypeByIdAsync(new() { Id = 5 }, none)));
    }

    [Fact]
    public async Task Server_faults_become_BadRequest_with_their_own_message()
    {
        // Each status must raise BadRequestException with the message paired to it: 500 and 404
        // each have a fixed message, and 405 gives MethodNotAllowed. The same delete call is used
        // in every round, so only the status changes.
        foreach (var (status, message) in new[] { (500, "خطایی در سرور حسابداری رخ داده است"), (404, "خدمت مورد نظر در سرویس حسابداری یافت نشد"), (405, "MethodNotAllowed") })
        {
            // The body is an empty object, so the different messages must come from the status
            // alone.
            fx.Api.Answer(status, "{}");
            Assert.Equal(message, (await Assert.ThrowsAsync<BadRequestException>(() => fx.Client.DeleteMaterialAsync(new() { Id = 1 }))).Message);
        }
        // With Drop set on the loopback server, the client must still end in BadRequestException.
        fx.Api.Drop = true;
        await Assert.ThrowsAsync<BadRequestException>(() => fx.Client.GetAccountTypes(new()));
        // Drop is reset because the fixture is shared by every test of the class.
        fx.Api.Drop = false;
        // A null request raises ArgumentNullException, not the BadRequestException used for server
        // faults.
        await Assert.ThrowsAsync<ArgumentNullException>(() => fx.Client.AddAccountingObjectAsync(null));
    }
}
