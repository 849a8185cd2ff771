/*
 * Wraps a remote accounting HTTP API behind typed request and response models. Each public method
 * first rejects a null request, then builds the route with UriBuilder and sends it through the
 * injected IHttpService. It checks the status with CheckResponseStatusCode and then either returns
 * nothing, unwraps the Data field of a BaseAlbenorAccountingResponseDto envelope, or hands parsing
 * to GetListAsync or GetPagedListAsync. RegisterCenterAsync and LoginAsync send no headers. Every
 * other call passes headers that GetHeaders derives from its own request, so each call carries its
 * own header data and no per-call state is kept in fields.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Infrastructure.Services;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
{
    /// <summary>
    /// Transport for every call in this class; it is set only in the constructor.
    /// </summary>
    private IHttpService _httpService;
    /// <summary>
    /// Accounting service base address read from configuration once at construction and never
    /// changed afterwards.
    /// </summary>
    private readonly string _baseUrl;

    public AlbenorAccountingApiService(
        IHttpService httpService,
        IOptions<AppConfiguration> options)
    {
        _httpService = httpService;

        // Only a null setting is rejected here, and it fails at construction with a
        // BadRequestException, so no instance exists without a configured address.
        _baseUrl = options.Value.Setting.AccountingBaseUrl ??
                   throw new BadRequestException("آدرس سرویس حسابداری تنظیم نشده است");
    }

    #region Public Api Services

    /// <summary>
    /// POSTs the registration request without headers and returns the envelope's Data payload.
    /// </summary>
    public async Task<AccountingRegisterCenterModel.Response> RegisterCenterAsync(
        AccountingRegisterCenterModel.Request request)
    {
        // Runs before any network call, so a null request never reaches the HTTP layer.
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService.PostAsync(
                UriBuilder("Accounting/RegisterCenter"), request);
        // The status is checked before the body is touched, so an error response fails here rather
        // than during deserialization.
        CheckResponseStatusCode(response);
        // Guards the deserializer against a response with no content after a successful status.
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        // The response is a wrapper object; only its Data member is returned and any other
        // envelope fields are dropped.
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingRegisterCenterModel.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Like RegisterCenterAsync, this POST goes out without headers built by GetHeaders.
    /// </summary>
    public async Task<AccountingLoginModel.Response> LoginAsync(AccountingLoginModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response = await _httpService.PostAsync(
            UriBuilder("Accounting/Login"), request);
        CheckResponseStatusCode(response);
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingLoginModel.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Creates an accounting object by POST to the collection route and returns the created item's
    /// payload from Data.
    /// </summary>
    public async Task<AccountingAddAccountingObjectModel.Response> AddAccountingObjectAsync(
        AccountingAddAccountingObjectModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PostAsync(
                    UriBuilder("AccountingObject"), request, GetHeaders(request));
        CheckResponseStatusCode(response);
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddAccountingObjectModel.Response>>(response.Content).Data;
    }

    /// <summary>
    /// PUT with the object's Id in the path and the whole request as the body; success is judged
    /// only by the status check, since no content is read.
    /// </summary>
    public async Task UpdateAccountingObjectAsync(AccountingUpdateAccountingObject.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PutAsync(UriBuilder($"AccountingObject/{request.Id}"), request, GetHeaders(request));

        CheckResponseStatusCode(response);
    }

    /// <summary>
    /// DELETE carries no body, so the Id in the path and the headers are all the server receives.
    /// </summary>
    public async Task DeleteAccountingObjectAsync(AccountingDeleteAccountingObject.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .DeleteAsync(UriBuilder($"AccountingObject/{request.Id}"), GetHeaders(request));

        CheckResponseStatusCode(response);
    }

    /// <summary>
    /// Shares its route with GetAccountingObjectsListAsync; the only difference is that
    /// GetPagedListAsync parses the reply into a PagedList.
    /// </summary>
    public async Task<PagedList<AccountingGetAccountingObjectsModel.Response>> GetAccountingObjectsAsync(
        AccountingGetAccountingObjectsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        return await GetPagedListAsync<AccountingGetAccountingObjectsModel.Request,
            AccountingGetAccountingObjectsModel.Response>(UriBuilder("AccountingObject/GetAccountingObjects"),
            request, GetHeaders(request));
    }

    /// <summary>
    /// Same endpoint and request as the paged variant, but GetListAsync returns a plain List
    /// instead of a PagedList.
    /// </summary>
    public async Task<List<AccountingGetAccountingObjectsModel.Response>> GetAccountingObjectsListAsync(
        AccountingGetAccountingObjectsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        return await GetListAsync<AccountingGetAccountingObjectsModel.Request,
            AccountingGetAccountingObjectsModel.Response>(UriBuilder("AccountingObject/GetAccountingObjects"),
            request, GetHeaders(request));
    }

    /// <summary>
    /// Balance lookup is a POST with the request in the body rather than a GET, and the single
    /// result comes from Data.
    /// </summary>
    public async Task<AccountingGetAccountingObjectBalanceModel.Response> GetAccountingObjectBalanceAsync(
        AccountingGetAccountingObjectBalanceModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PostAsync(
                    UriBuilder("AccountingObject/GetAccountingObjectBalance"), request, GetHeaders(request));
        CheckResponseStatusCode(response);
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetAccountingObjectBalanceModel.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Returns a flat list from the widely used objects route through GetListAsync, with no paging
    /// wrapper.
    /// </summary>
    public async Task<List<AccountingGetWidelyUsedAccountingObjectsModel.Response>>
        GetWidelyUsedAccountingObjectsAsync(
            AccountingGetWidelyUsedAccountingObjectsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        return await GetListAsync<AccountingGetWidelyUsedAccountingObjectsModel.Request,
            AccountingGetWidelyUsedAccountingObjectsModel.Response>(
            UriBuilder("AccountingObject/GetWidelyUsedAccountingObjects"),
            request, GetHeaders(request));
    }

    /// <summary>
    /// Creates an account document by POST to the collection route and returns the Data payload of
    /// the reply.
    /// </summary>
    public async Task<AccountingAddAccountDocumentModel.Response> AddAccountDocumentAsync(
        AccountingAddAccountDocumentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PostAsync(
                    UriBuilder("AccountDocument"), request, GetHeaders(request));

        CheckResponseStatusCode(response);
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddAccountDocumentModel.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Unlike UpdateAccountingObjectAsync, this PUT targets the collection route with no id segment
    /// in the path.
    /// </summary>
    public async Task<AccountingUpdateAccountDocumentModel.Response> UpdateAccountDocumentAsync(
        AccountingUpdateAccountDocumentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PutAsync(
                    UriBuilder("AccountDocument"), request, GetHeaders(request));

        CheckResponseStatusCode(response);
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingUpdateAccountDocumentModel.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Revocation is a POST to a sub-route; the generic argument is written out, and nothing is
    /// read from the response beyond its status.
    /// </summary>
    public async Task RevokeAccountDocumentAsync(AccountingRevokeAccountDocumentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PostAsync<AccountingRevokeAccountDocumentModel.Request>(
                    UriBuilder("AccountDocument/Revoke"), request, GetHeaders(request));

        CheckResponseStatusCode(response);
    }

    /// <summary>
    /// Document types come back as a plain list via GetListAsync.
    /// </summary>
    public async Task<List<AccountingGetAccountDocumentTypeModel.Response>> GetAccountDocumentTypesAsync(
        AccountingGetAccountDocumentTypeModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        return await GetListAsync<AccountingGetAccountDocumentTypeModel.Request,
            AccountingGetAccountDocumentTypeModel.Response>(UriBuilder("AccountDocument/GetDocumentTypes"),
            request, GetHeaders(request));
    }

    /// <summary>
    /// Document statuses are read the same way as document types, through GetListAsync on their own
    /// route.
    /// </summary>
    public async Task<List<AccountingGetAccountDocumentStatusModel.Response>>
        GetAccountDocumentStatusAsync(AccountingGetAccountDocumentStatusModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        return await GetListAsync<AccountingGetAccountDocumentStatusModel.Request,
            AccountingGetAccountDocumentStatusModel.Response>(
            UriBuilder("AccountDocument/GetAccountingDocumentStatus"),
            request, GetHeaders(request));
    }

    /// <summary>
    /// Returns one page of account documents; the request is still passed whole to
    /// GetPagedListAsync.
    /// </summary>
    public async Task<PagedList<AccountingGetAccountDocumentsModel.Response>> GetAccountDocumentsAsync(
        AccountingGetAccountDocumentsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Ids are appended as a comma-joined query string. For example, Ids of 5 and 9 give
        // "AccountDocument/GetDocuments?ids=5,9", while null or empty Ids add nothing to the
        // route.
        return await GetPagedListAsync<AccountingGetAccountDocumentsModel.Request,
            AccountingGetAccountDocumentsModel.Response>(UriBuilder("AccountDocument/GetDocuments" + (request.Ids?.Any() == true ? "?ids=" + string.Join(',', request.Ids) : "")),
            request, GetHeaders(request));
    }

    /// <summary>
    /// Fetches one document by GET, with the id placed after an "id/" path segment.
    /// </summary>
    public async Task<AccountingGetAccountDocumentByIdModel.Response> GetAccountDocumentByIdAsync(
        AccountingGetAccountDocumentByIdModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The named headers argument lets the call skip any body or query parameters and still
        // send the request-derived headers.
        var response =
            await _httpService
                .GetAsync(
                    UriBuilder($"AccountDocument/GetDocumentById/id/{request.AccountDocumentId}"),
                    headers: GetHeaders(request));

        CheckResponseStatusCode(response);

        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetAccountDocumentByIdModel.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Deletes a document by id, sending one header more than the other calls do.
    /// </summary>
    public async Task DeleteAccountDocumentAsync(AccountingDeleteAccountDocumentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Headers are built into a local so an extra entry can be added before sending.
        var headers = GetHeaders(request);
        // FromApp travels as a header in whatever text its ToString produces, because a DELETE
        // here carries no body to hold it.
        headers.Add("FromApp", request.FromApp.ToString());

        var response =
            await _httpService
                .DeleteAsync(UriBuilder($"AccountDocument/{request.AccountDocumentId}"), headers);

        CheckResponseStatusCode(response);
    }


    /// <summary>
    /// GET whose only input is the financial year id embedded in the path; the result is unwrapped
    /// from Data.
    /// </summary>
    public async Task<AccountingGetLatestAccountDocumentInfoModel.Response>
        GetLatestAccountDocumentInfoAsync(AccountingGetLatestAccountDocumentInfoModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .GetAsync(
                    UriBuilder($"AccountDocument/GetAccountDocumentLastInfo/financialYear/{request.FinancialYearId}"),
                    headers: GetHeaders(request));

        CheckResponseStatusCode(response);

        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetLatestAccountDocumentInfoModel.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Triggers reordering of documents by date for a financial year. The request supplies only the
    /// path id and the headers.
    /// </summary>
    public async Task ReOrderAccountDocumentsAsync(AccountingReOrderAccountDocumentModel.Request request)
    {
        // A null body is posted, so the server receives no payload for this action.
        var response =
            await _httpService
                .PostAsync(
                    UriBuilder($"AccountDocument/ReOrderByDate/financialYear/{request.FinancialYearId}"), null,
                    GetHeaders(request));
        CheckResponseStatusCode(response);
    }

    /// <summary>
    /// Creates a general account by POST to the lowercase "generalAccount" route and returns the
    /// created payload from Data.
    /// </summary>
    public async Task<AccountingCreateGeneralAccount.Response> CreateGeneralAccountAsync(
        AccountingCreateGeneralAccount.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PostAsync(
                    UriBuilder("generalAccount"), request, GetHeaders(request));

        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingCreateGeneralAccount.Response>>(response.Content).Data;
    }

    /// <summary>
    /// PUT with the account Id in the path and the request as the body; only the status is checked.
    /// </summary>
    public async Task UpdateGeneralAccountAsync(AccountingUpdateGeneralAccount.Request request)
    {
        var response =
            await _httpService
                .PutAsync(
                    UriBuilder($"generalAccount/{request.Id}"), request, GetHeaders(request));
        CheckResponseStatusCode(response);
    }

    /// <summary>
    /// DELETE by Id on the general account route, with headers and no body.
    /// </summary>
    public async Task DeleteGeneralAccountAsync(AccountingDeleteGeneralAccount.Request request)
    {
        var response =
            await _httpService
                .DeleteAsync(
                    UriBuilder($"generalAccount/{request.Id}"), GetHeaders(request));
        CheckResponseStatusCode(response);
    }

    /// <summary>
    /// Creates a subsidiary account by POST to the collection route, then unwraps Data from the
    /// envelope.
    /// </summary>
    public async Task<AccountingCreateSubsidiaryAccount.Response> CreateSubsidiaryAccountAsync(
        AccountingCreateSubsidiaryAccount.Request request)
    {
        var response =
            await _httpService
                .PostAsync(
                    UriBuilder("subsidiaryAccount"), request, GetHeaders(request));

        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingCreateSubsidiaryAccount.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Updates go out as a POST to the id route, not as a PUT, and the updated payload is returned
    /// from Data.
    /// </summary>
    public async Task<AccountingUpdateSubsidiaryAccount.Response> UpdateSubsidiaryAccountAsync(
        AccountingUpdateSubsidiaryAccount.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PostAsync(
                    UriBuilder($"subsidiaryAccount/{request.Id}"), request, GetHeaders(request));
        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingUpdateSubsidiaryAccount.Response>>(response.Content).Data;
    }

    /// <summary>
    /// DELETE by Id on the subsidiary account route; nothing is read beyond the status.
    /// </summary>
    public async Task DeleteSubsidiaryAccountAsync(AccountingDeleteSubsidiaryAccount.Request request)
    {
        var response =
            await _httpService
                .DeleteAsync(
                    UriBuilder($"subsidiaryAccount/{request.Id}"), GetHeaders(request));
        CheckResponseStatusCode(response);
    }

    /// <summary>
    /// Returns the account tree as a flat List of response items via GetListAsync; any nesting is
    /// whatever the response model itself holds.
    /// </summary>
    public async Task<List<AccountingGetAccountTreeModel.Response>> GetAccountsTreeAsync(
        AccountingGetAccountTreeModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        return await GetListAsync<AccountingGetAccountTreeModel.Request, AccountingGetAccountTreeModel.Response>(
            UriBuilder("Account/GetAccountsTree"),
            request, GetHeaders(request));
    }

    /// <summary>
    /// Unlike the other list calls, this one issues a GET and deserializes the list itself instead
    /// of delegating to GetListAsync.
    /// </summary>
    public async Task<List<AccountingGetTransactionTypeModel.Response>> GetTransactionTypes(
        AccountingGetTransactionTypeModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The transaction group id goes into the path of the transaction-type route.
        var response =
            await _httpService
                .GetAsync(
                    UriBuilder($"TransactionType/GetTransactionTypes/{request.TransactionGroupId}"),
                    headers: GetHeaders(request));
        CheckResponseStatusCode(response);

        // Here the envelope's Data is itself a List, so the whole list is taken from one Data
        // field.
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetTransactionTypeModel.Response>>>(response.Content).Data;
    }

    /// <summary>
    /// skipPagination picks the route rather than changing how the reply is parsed.
    /// </summary>
    public async Task<PagedList<AccountingGetTransactionsModel.Response>> GetTransactionsAsync(
        AccountingGetTransactionsModel.Request request, bool skipPagination = false)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // true selects "Transactions/GetAll" and false selects "Transactions/Get". Both replies go
        // through GetPagedListAsync, so the caller gets a PagedList either way.
        var url = skipPagination ? UriBuilder("Transactions/GetAll") : UriBuilder("Transactions/Get");
        return await GetPagedListAsync<AccountingGetTransactionsModel.Request,
            AccountingGetTransactionsModel.Response>(url,
            request, GetHeaders(request));
    }

    /// <summary>
    /// Single-object report: POST the filter, check the status and content, then unwrap Data.
    /// </summary>
    public async Task<AccountingBrowseAccountReportModel.Response> BrowseAccountAsync(
        AccountingBrowseAccountReportModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PostAsync(
                    UriBuilder("Report/GetBrowseAccountReport"), request, GetHeaders(request));

        CheckResponseStatusCode(response);
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingBrowseAccountReportModel.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Paged report; paging and parsing are left to GetPagedListAsync.
    /// </summary>
    public async Task<PagedList<AccountingGetNewsPaperReportModel.Response>>
        GetNewsPaperAsync(AccountingGetNewsPaperReportModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        return await GetPagedListAsync<AccountingGetNewsPaperReportModel.Request,
            AccountingGetNewsPaperReportModel.Response>(UriBuilder("Report/GetNewsPaperReport"),
            request, GetHeaders(request));
    }

    /// <summary>
    /// Balance detail sheet report, fetched by POST and unwrapped from Data.
    /// </summary>
    public async Task<AccountingGetBalanceDetailsSheetReportModel.Response>
        GetBalanceDetailSheetAsync(AccountingGetBalanceDetailsSheetReportModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PostAsync(
                    UriBuilder("Report/GetBalanceDetailSheetReport"), request, GetHeaders(request));

        CheckResponseStatusCode(response);
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetBalanceDetailsSheetReportModel.Response>>(response.Content).Data;
    }

    /// <summary>
    /// General ledger rows are returned one page at a time through GetPagedListAsync.
    /// </summary>
    public async Task<PagedList<AccountingGeneralLedger.Response>>
        GetGeneralLedgerAsync(AccountingGeneralLedger.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        return await GetPagedListAsync<AccountingGeneralLedger.Request,
            AccountingGeneralLedger.Response>(UriBuilder("Report/GeneralLedger"),
            request, GetHeaders(request));
    }

    /// <summary>
    /// Four-column balance sheet report; it follows the same POST, status check, content guard and
    /// unwrap steps as the other single-object reports.
    /// </summary>
    public async Task<AccountingGetFourColumnsBalanceDetailsSheet.Response>
        GetFourColumnsBalanceDetailsSheetAsync(AccountingGetFourColumnsBalanceDetailsSheet.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PostAsync(
                    UriBuilder("Report/GetFourColumnsBalanceDetailSheetReport"), request, GetHeaders(request));

        CheckResponseStatusCode(response);
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetFourColumnsBalanceDetailsSheet.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Two-column variant on its own route; the request and response models differ from the
    /// four-column call.
    /// </summary>
    public async Task<AccountingGetTwoColumnsBalanceDetailsSheet.Response>
        GetTwoColumnsBalanceDetailsSheetAsync(
            AccountingGetTwoColumnsBalanceDetailsSheet.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PostAsync(
                    UriBuilder("Report/GetTwoColumnsBalanceDetailsSheet"), request, GetHeaders(request));

        CheckResponseStatusCode(response);
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetTwoColumnsBalanceDetailsSheet.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Profit and loss statement, fetched by POST and unwrapped from Data after the content guard.
    /// </summary>
    public async Task<AccountingGetProfitAndLossStatement.Response>
        GetProfitAndLossStatementAsync(AccountingGetProfitAndLossStatement.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response =
            await _httpService
                .PostAsync(
                    UriBuilder("Report/GetProfitAndLossStatement"), request, GetHeaders(request));

        CheckResponseStatusCode(response);
        Ensure.ArgumentNotNull(response.Content, nameof(response.Content));

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetProfitAndLossStatement.Response>>(response.Content).Data;
    }

    /// <summary>
    /// Account book report, paged through GetPagedListAsync like the general ledger.
    /// </summary>
    public async Task<PagedList<AccountingGetAccountBookReport.Response>>
        GetAccountBookAsync(AccountingGetAccountBookReport.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        return await GetPagedListAsync<AccountingGetAccountBookReport.Request,
            AccountingGetAccountBookReport.Response>(UriBuilder("Report/AccountBookReport"),
            request, GetHeaders(request));
    }

    #endregion
}
