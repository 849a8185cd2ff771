/*
 * Sends create requests and report queries to an external accounting HTTP API through an injected
 * REST client wrapper, and unwraps the JSON envelope that each call returns. Every method follows
 * the same path. It builds the endpoint address with UriBuilder, attaches headers from GetHeaders,
 * and sends a POST for creates or a GET for reads. It then passes the raw response to
 * CheckResponseStatusCode, deserializes the body as BaseAlbenorAccountingResponseDto of the
 * expected payload, and returns its Data property. All methods share the wrapper instance and
 * these helpers, and the status check always runs before deserialization.
 */
using DNTCommon.Web.Core;
using Microsoft.Extensions.Options;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingBrowseAccountReportModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCreateAccountingPerson;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCreateCheckModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCreateGeneralAccount;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCreateGeneralAccountGroupModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCreateInstallmentModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCreateSubsidiaryAccount;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingFinancialYearCreateModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountBookReport;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountDocumentByIdModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountDocumentStatusModel;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;
using RestSharp;
using System.Collections.Specialized;
using System.Globalization;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService(IRestClientWrapper restClientWrapper) : IAlbenorAccountingApiService, ISingletonDependency
{
    /// <summary>
    /// Creates a check record; the request object goes both into the POST body and to GetHeaders.
    /// </summary>
    public async Task<AccountingCreateCheckModel.Response?> CreateCheckAsync(AccountingCreateCheckModel.Request request)
    {
        // A null request is rejected before any network call, so nothing is sent for missing
        // input.
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await restClientWrapper.PostAsync(UriBuilder("Check"),request, GetHeaders(request));
        // Runs before Deserialize; if it throws, the exception leaves this method and the body is
        // never parsed.
        CheckResponseStatusCode(restResponse);

        // The API wraps the payload in a common envelope; only its Data member is returned, and
        // any other envelope fields are dropped here.
        var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingCreateCheckModel.Response>>(restResponse.Content);
        return response.Data;
    }

    /// <summary>
    /// Same POST flow as CreateCheckAsync, against the AccountingPerson endpoint.
    /// </summary>
    public async Task<AccountingCreateAccountingPerson.Response?> CreatePersonAsync(AccountingCreateAccountingPerson.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await restClientWrapper.PostAsync(UriBuilder("AccountingPerson"), request , GetHeaders(request));
        CheckResponseStatusCode(restResponse);

        var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingCreateAccountingPerson.Response>>(restResponse.Content);
        return response.Data;
    }

    /// <summary>
    /// Same POST flow, against the FinancialYear endpoint; the request supplies both the body and
    /// the headers.
    /// </summary>
    public async Task<AccountingFinancialYearCreateModel.Response?> CreateFinancialYearAsync(AccountingFinancialYearCreateModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await restClientWrapper.PostAsync(UriBuilder("FinancialYear"), request, GetHeaders(request));
        CheckResponseStatusCode(restResponse);

        var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingFinancialYearCreateModel.Response>>(restResponse.Content);
        return response.Data;
    }

    /// <summary>
    /// Same POST flow, but the request reaches the wrapper and GetHeaders without a preceding null
    /// check.
    /// </summary>
    public async Task<AccountingCreateGeneralAccount.Response?> CreateGeneralAccountAsync(AccountingCreateGeneralAccount.Request request)
    {
        var restResponse = await restClientWrapper.PostAsync(UriBuilder("generalAccount"), request, GetHeaders(request));
        CheckResponseStatusCode(restResponse);

        var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingCreateGeneralAccount.Response>>(restResponse.Content);
        return response.Data;
    }

    /// <summary>
    /// Same POST flow, sent to the generalAccountGroup segment exactly as written.
    /// </summary>
    public async Task<AccountingCreateGeneralAccountGroupModel.Response?> CreateGeneralAccountGroupAsync(AccountingCreateGeneralAccountGroupModel.Request request)
    {
        var restResponse = await restClientWrapper.PostAsync(UriBuilder("generalAccountGroup"), request, GetHeaders(request));
        CheckResponseStatusCode(restResponse);

        var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingCreateGeneralAccountGroupModel.Response>>(restResponse.Content);
        return response.Data;
    }

    /// <summary>
    /// Same POST flow, against the Installment endpoint, with the request null-checked first.
    /// </summary>
    public async Task<AccountingCreateInstallmentModel.Response?> CreateInstallmentAsync(AccountingCreateInstallmentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await restClientWrapper.PostAsync(UriBuilder("Installment"), request, GetHeaders(request));
        CheckResponseStatusCode(restResponse);

        var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingCreateInstallmentModel.Response>>(restResponse.Content);
        return response.Data;
    }

    /// <summary>
    /// Same POST flow, sent to the subsidiaryAccount segment exactly as written.
    /// </summary>
    public async Task<AccountingCreateSubsidiaryAccount.Response?> CreateSubsidiaryAccountAsync(AccountingCreateSubsidiaryAccount.Request request)
    {
        var restResponse = await restClientWrapper.PostAsync(UriBuilder("subsidiaryAccount"), request, GetHeaders(request));
        CheckResponseStatusCode(restResponse);

        var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingCreateSubsidiaryAccount.Response>>(restResponse.Content);
        return response.Data;
    }

    /// <summary>
    /// Takes no input, so the GET passes null for query parameters and uses the parameterless
    /// GetHeaders overload because there is no request to draw headers from.
    /// </summary>
    public async Task<AccountingBrowseAccountReportModel.Response?> ExcuteBrowseAccountReportAsync()
    {
        var restResponse = await restClientWrapper.GetAsync(UriBuilder($"report/BrowseAccount"), null, GetHeaders());
        CheckResponseStatusCode(restResponse);
        var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingBrowseAccountReportModel.Response>>(restResponse.Content);
        return response.Data;

    }

    public async Task<PagedList<AccountingGetAccountBookReport.Response>?> GetAccountBookReportAsync(AccountingGetAccountBookReport.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // From and UpTo are formatted with the invariant culture, so the query text does not
        // change with the server's current culture; Type, PageNumber and PageSize use plain
        // ToString.
        NameValueCollection parameter = new()
        {
            { "From", request.From.ToString(CultureInfo.InvariantCulture) },
            { "UpTo",request.UpTo.ToString(CultureInfo.InvariantCulture) },
            { "Type", request.Type.ToString() },
            { "PageNumber",request.PageNumber.ToString() },
            { "PageSize", request.PageSize.ToString() }
        };
        // The three optional filters are added only when set, so a null filter is left out of the
        // query rather than sent empty. Example: GeneralAccountId 7 with the other two null gives
        // six keys, the five fixed ones plus GeneralAccountId=7.
        if (request.GeneralAccountId != null)
        {
            parameter.Add("GeneralAccountId", request.GeneralAccountId.ToString());
        }
        if (request.SubsidiaryAccountId != null)
        {
            parameter.Add("SubsidiaryAccountId", request.SubsidiaryAccountId.ToString());
        }
        if (request.AccountingObjectId != null)
        {
            parameter.Add("AccountingObjectId", request.AccountingObjectId.ToString());
        }
       var restResponse = await restClientWrapper.GetAsync(UriBuilder("report/AccountBook"), parameter, GetHeaders(request));
        CheckResponseStatusCode(restResponse);
        // The envelope's Data deserializes straight into a PagedList, so the page contents come
        // from the response body and are not computed here.
        var response = Deserialize<BaseAlbenorAccountingResponseDto<PagedList<AccountingGetAccountBookReport.Response>>>(restResponse.Content);

        return response.Data;
    }


    public async Task<AccountingGetAccountDocumentByIdModel.Response?> GetAccountDocumentByIdAsync(AccountingGetAccountDocumentByIdModel.Request request)
    {
        // The document id goes into the path rather than into a query parameter; for example, id
        // 42 requests AccountDocument/42.
        var restResponse = await restClientWrapper.GetAsync(UriBuilder($"AccountDocument/{request.AccountDocumentId}"), null, GetHeaders(request));
        CheckResponseStatusCode(restResponse);

        var response = Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetAccountDocumentByIdModel.Response>>(restResponse.Content);
        return response.Data;
    }

    public async Task<List<AccountingGetAccountDocumentStatusModel.Response>> GetAccountDocumentStatusAllAsync(AccountingGetAccountDocumentStatusModel.Request request)
    {
        // Calls the same AccountDocument route with no id segment and no query parameters; the
        // request is used only to build headers.
        var restResponse = await restClientWrapper.GetAsync(UriBuilder($"AccountDocument"), null, GetHeaders(request));
        CheckResponseStatusCode(restResponse);

        var response = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetAccountDocumentStatusModel.Response>>>(restResponse.Content);
        return response.Data;
    }
}
