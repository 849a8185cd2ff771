/*
 * Read-only queries against the Albenor accounting API, each mapping one request model to one
 * endpoint and returning the typed payload. Every method follows the same path: gather query
 * values from the request, issue a GET through the shared httpClient with a path from UriBuilder
 * and headers from GetHeaders(request), run CheckResponseStatusCode, then deserialize the body
 * into BaseAlbenorAccountingResponseDto and return its Data. The status check always runs before
 * the body is deserialized. Some endpoints take filters as query parameters, while others carry an
 * identifier in the URL path.
 */
using System.Globalization;
using DNTCommon.Web.Core;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;
using RestSharp;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Options;
using System.Net.Http.Headers;
using System.Collections.Specialized;
using VelraNo.Model;
using VelraNo.Model.Enums;
using VelraNo.Shared;
using VelraNo.Shared.Exceptions;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
{
    #region Material

    /// <summary>
    /// Each filter is added only when it is non-null, so a request with every filter null sends no
    /// query parameters. The request itself is not null-checked, so a null request throws
    /// NullReferenceException at the first property read.
    /// </summary>
    public async Task<List<AccountingGetMaterialsModel.Response>> GetMaterialAsync(AccountingGetMaterialsModel.Request request)
    {
        var parameters = new NameValueCollection();
        if (request.ClinicId != null)
            parameters.Add("ClinicId", request.ClinicId.ToString());
        if (request.OfficeId != null)
            parameters.Add("OfficeId", request.OfficeId.ToString());
        if (request.DepartmentId != null)
            parameters.Add("DepartmentId", request.DepartmentId.ToString());
        if (request.WareHouseId != null)
            parameters.Add("WareHouseId", request.WareHouseId.ToString());
        if (request.MaterialId != null)
            parameters.Add("MaterialId", request.MaterialId.ToString());
        if (request.name != null)
            parameters.Add("name", request.name);
        if (request.From != null)
            parameters.Add("From", request.From.ToString());
        if (request.UpTo != null)
            parameters.Add("UpTo", request.UpTo.ToString());

        // The parameters collection becomes the query string. GetHeaders derives the headers from
        // the same request object.
        var response = await httpClient.GetAsync(UriBuilder("Material/get"), parameters, GetHeaders(request));
        CheckResponseStatusCode(response);
        // The null-forgiving operator only silences the compiler; if the envelope itself
        // deserializes to null, reading Data throws NullReferenceException.
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialsModel.Response>>>(response.Content!).Data;
    }
    #endregion

    #region NewsPaperReport
    /// <summary>
    /// Paging is decided by the remote service: PageNumber and PageSize are passed through
    /// unchanged, and the PagedList is read straight from the response envelope.
    /// </summary>
    public async Task<PagedList<AccountingGetNewsPaperReportModel.Response>> GetNewsPaperReportAsync(AccountingGetNewsPaperReportModel.Request request)
    {
        // The guard runs before any member of the request is read.
        Ensure.ArgumentNotNull(request, nameof(request));

        var parameters = new NameValueCollection();
        // Unlike the filter methods, all four values are always sent, with no null checks.
        parameters.Add("From", request.From.ToString());
        parameters.Add("UpTo", request.UpTo.ToString());
        parameters.Add("PageSize", request.PageSize.ToString());
        parameters.Add("PageNumber", request.PageNumber.ToString());
 
        var response = await httpClient.GetAsync(UriBuilder("report/NewsPaper"), parameters, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<PagedList< AccountingGetNewsPaperReportModel.Response>>>(response.Content!).Data;
    }
    #endregion

    #region OverdueInstallment
    public async Task<List<AccountingGetOverdoueInstallmentModel.Response>> GetOverdueInstallmentAsync(AccountingGetOverdoueInstallmentModel.Request request)
    {
       
        // The request contributes only headers here; passing null means the URL has no query
        // string.
        var response = await httpClient.GetAsync(UriBuilder("overdue"), null, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetOverdoueInstallmentModel.Response>>>(response.Content!).Data;
    }
    #endregion

    #region ProfitAndLossStatement
    public async Task<AccountingGetProfitAndLossStatement.Response> AccountingGetProfitAndLossStatement(AccountingGetProfitAndLossStatement.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var parameters = new NameValueCollection();
        // InvariantCulture fixes the text format of both bounds, whatever the current thread
        // culture is.
        parameters.Add("From", request.From.ToString(CultureInfo.InvariantCulture));
        parameters.Add("UpTo", request.UpTo.ToString(CultureInfo.InvariantCulture));
        var response = await httpClient.GetAsync(UriBuilder("report/ProfitAndLossStatement"), parameters, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetProfitAndLossStatement.Response>>(response.Content!).Data;
    }
    #endregion

    #region SaleFactorById
    public async Task<AccountingGetSaleFactorByIdModel.Response> AccountingGetSaleFactorByIdAsync(AccountingGetSaleFactorByIdModel.Request request)
    {
        // The Id is placed in the path, not the query string; for example, Id 42 gives
        // "SaleFactor/GetById/42". A null Id interpolates as an empty string, which leaves the
        // path ending in a slash.
        var response = await httpClient.GetAsync(UriBuilder($"SaleFactor/GetById/{request.Id}"), null, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetSaleFactorByIdModel.Response>>(response.Content!).Data;
    }
    #endregion

    #region SaleFactors
    public async Task<List<AccountingGetSaleFactorsModel.Response>> AccountingGetSaleFactorsAsync(AccountingGetSaleFactorsModel.Request request)
    {

        // Same optional-filter pattern as the material query. Only non-null values are sent, and a
        // null request throws on its first property read.
        var parameters = new NameValueCollection();
        if (request.ClinicId != null)
            parameters.Add("ClinicId", request.ClinicId.ToString());
        if (request.OfficeId != null)
            parameters.Add("OfficeId", request.OfficeId.ToString());
        if (request.DepartmentId != null)
            parameters.Add("DepartmentId", request.DepartmentId.ToString());

        if (request.MaterialId != null)
            parameters.Add("MaterialId", request.MaterialId.ToString());
        if (request.CustomId != null)
            parameters.Add("CustomId", request.CustomId.ToString());
        // DebtMoreThan is converted with the default ToString, so its text follows the current
        // culture's formatting.
        if (request.DebtMoreThan != null)
            parameters.Add("DebtMoreThan", request.DebtMoreThan.ToString());
        if (request.From != null)
            parameters.Add("From", request.From.ToString());
        if (request.UpTo != null)
            parameters.Add("UpTo", request.UpTo.ToString());
   
        var response = await httpClient.GetAsync(UriBuilder("SaleFactor/get"), parameters, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List< AccountingGetSaleFactorsModel.Response>>>(response.Content!).Data;
    }
    #endregion

    #region SubsidiaryAccountLedger
    public async Task<List<AccountingGetSubsidiaryAccountLedgerModel.Response>> AccountingGetSubsidiaryAccountLedgerAsync(AccountingGetSubsidiaryAccountLedgerModel.Request request)
    {
        // SubsidiaryAccountId selects the ledger through the path, so this endpoint takes no query
        // parameters.
        var response = await httpClient.GetAsync(UriBuilder($"SubsidiaryAccountLedger/sub/{request.SubsidiaryAccountId}"), null, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List< AccountingGetSubsidiaryAccountLedgerModel.Response >>>(response.Content!).Data;
    }
    #endregion

    #region TaxInfo
    public async Task<AccountingGetTaxInfoModel.Response> AccountingGetTaxInfoModelAsync(AccountingGetTaxInfoModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // This call sends no parameters, so the null check serves only to ensure GetHeaders
        // receives a request.
        var response = await httpClient.GetAsync(UriBuilder("tax/GetTaxInfo"),null, GetHeaders(request));
        CheckResponseStatusCode(response);
        // The null-conditional operator makes a null envelope yield null instead of throwing. This
        // is the only method here that tolerates a null envelope.
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetTaxInfoModel.Response>>(response.Content!)?.Data;
    }
    #endregion

    #region TransactionType
    public async Task<List<AccountingGetTransactionTypeModel.Response>> AccountingGetTransactionType(AccountingGetTransactionTypeModel.Request request)
    {
        // TransactionGroupId is interpolated into the path the same way as the sale factor Id, so
        // a null value also leaves an empty last segment.
        var response = await httpClient.GetAsync(UriBuilder($"TransactionType/GetTransactionTypes/{request.TransactionGroupId}"), null, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List < AccountingGetTransactionTypeModel.Response >>>(response.Content!).Data;
    }
        #endregion
}
