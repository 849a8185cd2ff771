/*
 * Wraps a remote accounting HTTP service. Each public method turns its request model into query
 * parameters, or a POST body in one case, and sends it through the injected request builder to a
 * path resolved by UriBuilder, with headers from GetHeaders. It then calls CheckResponseStatusCode
 * and deserializes the content into a generic envelope, returning only that envelope's Data. The
 * base path and the accounting settings are read from options once, when the instance is built.
 */
using System.Collections.Specialized;
using VelraNo.Application.Contracts.RestApi;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Setting;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using Microsoft.Extensions.Options;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService(
    ISystemRestApiRequestBuilder request,
    IOptions<ApiSettings> options,
    IOptions<AlbenorAccountingSettings> albenorAccountingSettings)
    : IAlbenorAccountingApiService, ISingletonDependency
{
    /// <summary>
    /// Captured from ApiSettings at construction, so every call made by this instance sees the same
    /// value.
    /// </summary>
    private string Uri = options.Value.VelraNo_Accounting_Service.BasePath;
    
    private AlbenorAccountingSettings _albenorAccountingSettings = albenorAccountingSettings.Value;

    /// <summary>
    /// Returns the Data of the envelope. The rest of the envelope, and the raw response, are
    /// dropped here.
    /// </summary>
    public async Task<List<AccountingGetAccountTreeModel.Response>> GetAccountTree(AccountingGetAccountTreeModel.Request request)
    {
        // Only filters that are non-null get added, so an absent filter is left out of the query
        // rather than sent as an empty value. With all three null, the request carries no query
        // parameters.
        var queryString = new NameValueCollection();
        if (request.GroupId != null)
            queryString.Add("GroupId", request.GroupId.ToString());
        if (request.GeneralAccountId != null)
            queryString.Add("GeneralAccountId", request.GeneralAccountId.ToString());
        if (request.AccountingObjectId != null)
            queryString.Add("AccountingObjectId", request.AccountingObjectId.ToString());

        var response = await this.request.GetAsync(UriBuilder("generalAccount/tree"), queryString,
            GetHeaders(request));
        // The status check runs before the body is read. The null-forgiving operator on Content
        // assumes a checked response always has a body.
        CheckResponseStatusCode(response);
        var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetAccountTreeModel.Response>>>(response.Content!);
        return result.Data;
    }

    public async Task<AccountingGetBalanceDetailsSheetReportModel.Response> GetBalanceDetailsSheetReport(AccountingGetBalanceDetailsSheetReportModel.Request request)
    {
        // The null check must come first, because the From and UpTo lines below dereference the
        // request.
        Ensure.ArgumentNotNull(request, nameof(request));

        // Both bounds are always sent and are formatted with the invariant culture, so the text
        // does not change with the host's regional settings.
        var queryString = new NameValueCollection
        {
            { "From", request.From.ToString(System.Globalization.CultureInfo.InvariantCulture) },
            { "UpTo", request.UpTo.ToString(System.Globalization.CultureInfo.InvariantCulture) }
        };

        var response = await this.request.GetAsync(UriBuilder("report/BalanceDetailsSheet"), queryString,
            GetHeaders(request));
        CheckResponseStatusCode(response);
        var result = Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetBalanceDetailsSheetReportModel.Response>>(response.Content!);
        return result.Data;
    }

    public async Task<List<AccountingGetCheckStatusModel.Response>> GetCheckStatus(AccountingGetCheckStatusModel.Request request)
    {
        // No query string is sent. The request model is used only to build the headers.
        var response = await this.request.GetAsync(UriBuilder("Check/status"), null,
            GetHeaders(request));
        CheckResponseStatusCode(response);
        var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetCheckStatusModel.Response>>>(response.Content!);
        return result.Data;
    }

    public async Task<PagedList<AccountingGetCheckModel.Response>> GetCheck(AccountingGetCheckModel.Request request)
    {
        // Optional filters are added only when set. The paging pair at the end is always sent,
        // even when zero.
        var queryString = new NameValueCollection();
        if (request.From != null)
            queryString.Add("From", request.From?.ToString(System.Globalization.CultureInfo.InvariantCulture));
        // The sort fields are cast to int, so the numeric value goes on the wire. For example, a
        // value whose underlying number is 2 is sent as "2", not as its name.
        if (request.OrderBy != null)
            queryString.Add("OrderBy", ((int)request.OrderBy).ToString());
        if (request.OrderType != null)
            queryString.Add("OrderType", ((int)request.OrderType).ToString());
        if (request.UpTo != null)
            queryString.Add("UpTo", request.UpTo?.ToString(System.Globalization.CultureInfo.InvariantCulture));
        if (request.AccountingObjectId != null)
            queryString.Add("AccountingObjectId", request.AccountingObjectId.ToString());
        if (request.DueDate != null)
            queryString.Add("DueDate", request.DueDate?.ToString(System.Globalization.CultureInfo.InvariantCulture));
        if (request.IssueDate != null)
            queryString.Add("IssueDate", request.IssueDate.ToString());
        // Check numbers are skipped when null or empty, so an empty string does not become an
        // exact-match filter. Both the exact and the similar number can be sent together.
        if (!string.IsNullOrEmpty(request.ExactCheckNumber))
            queryString.Add("ExactCheckNumber", request.ExactCheckNumber);
        if (!string.IsNullOrEmpty(request.SimilarCheckNumber))
            queryString.Add("SimilarCheckNumber", request.SimilarCheckNumber);
        if (request.Status != null)
            queryString.Add("Status", request.Status.ToString());
        queryString.Add("PageSize", request.PageSize.ToString());
        queryString.Add("PageNumber", request.PageNumber.ToString());

        var response = await this.request.GetAsync(UriBuilder("Check"), queryString,
            GetHeaders(request));
        CheckResponseStatusCode(response);
        var result = Deserialize<BaseAlbenorAccountingResponseDto<PagedList<AccountingGetCheckModel.Response>>>(response.Content!);
        return result.Data;
    }

    public async Task<List<AccountingGetMaterialsModel.Response>> GetMaterials(AccountingGetMaterialsModel.Request request)
    {
        // Filters are sent only when non-null. Note that name is added even when it is an empty
        // string, unlike the check-number filters in GetCheck.
        var queryString = new NameValueCollection();
        if (request.ClinicId != null)
            queryString.Add("ClinicId", request.ClinicId.ToString());
        if (request.OfficeId != null)
            queryString.Add("OfficeId", request.OfficeId.ToString());
        if (request.DepartmentId != null)
            queryString.Add("DepartmentId", request.DepartmentId.ToString());
        if (request.WareHouseId != null)
            queryString.Add("WareHouseId", request.WareHouseId.ToString());
        if (request.MaterialId != null)
            queryString.Add("MaterialId", request.MaterialId.ToString());
        if (request.name != null)
            queryString.Add("name", request.name);
        if (request.From != null)
            queryString.Add("From", request.From.ToString());
        if (request.UpTo != null)
            queryString.Add("UpTo", request.UpTo.ToString());

        var response = await this.request.GetAsync(UriBuilder("Material/GetDepartmentMaterials"), queryString,
            GetHeaders(request));
        CheckResponseStatusCode(response);
        var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialsModel.Response>>>(response.Content!);
        return result.Data;
    }

    public async Task<List<AccountingGetFeatureInstallmentModel.Response>> GetFeatureInstallment(AccountingGetFeatureInstallmentModel.Request request)
    {
        var queryString = new NameValueCollection();
        // NextDays is always included, so a value of 0 is sent as "0" rather than omitted.
        queryString.Add("NextDays", request.NextDays.ToString());

        var response = await this.request.GetAsync(UriBuilder("feature"), queryString,
            GetHeaders(request));
        CheckResponseStatusCode(response);
        var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetFeatureInstallmentModel.Response>>>(response.Content!);
        return result.Data;
    }

    public async Task<List<AccountingFinancialYearGetModel.Response>> GetFinancialYear(AccountingFinancialYearGetModel.Request request)
    {
        // The request carries no query values. It is null-checked and then used only to build the
        // headers.
        Ensure.ArgumentNotNull(request, nameof(request));

        var response = await this.request.GetAsync(UriBuilder("FinancialYear"), null,
            GetHeaders(request));
        CheckResponseStatusCode(response);
        var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingFinancialYearGetModel.Response>>>(response.Content!);
        return result.Data;
    }

    public async Task<AccountingGetFourColumnsBalanceDetailsSheet.Response> GetFourColumnsBalanceDetailsSheet(AccountingGetFourColumnsBalanceDetailsSheet.Request request)
    {
        // The only POST here: the whole request object is passed as the body and is also used to
        // build the headers, so it must not be null.
        Ensure.ArgumentNotNull(request, nameof(request));

        var response = await this.request.PostAsync(UriBuilder("accounting/GetFourColumnsBalanceSheet"), request,
            GetHeaders(request));
        CheckResponseStatusCode(response);
        // The response is unwrapped the same way as the GET calls, returning only the envelope's
        // Data.
        var result = Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetFourColumnsBalanceDetailsSheet.Response>>(response.Content!);
        return result.Data;
    }
}
