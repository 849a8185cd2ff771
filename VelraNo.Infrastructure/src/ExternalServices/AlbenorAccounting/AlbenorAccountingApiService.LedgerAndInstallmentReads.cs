/*
 * Reads report, lookup-type, installment, document and material data from an external accounting
 * HTTP API. Each method builds an endpoint address with UriBuilder, optionally fills a
 * NameValueCollection of query parameters from the request, and issues a GET through the shared
 * _client with headers from GetHeaders(request). CheckResponseStatusCode runs on the response
 * before its content is deserialized into a BaseAlbenorAccountingResponseDto envelope, and only
 * that envelope's Data is returned. Every catch block rethrows with throw;, so callers receive the
 * original exception and stack trace.
 */
using System.Collections.Specialized;
using System.Globalization;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
{
    /// <summary>
    /// Fetches the four-column balance details sheet for a From–UpTo range, returning the
    /// envelope's Data, which may be null.
    /// </summary>
    public async Task<AccountingGetFourColumnsBalanceDetailsSheet.Response?> AccountingGetFourColumnsBalanceDetailsSheet(AccountingGetFourColumnsBalanceDetailsSheet.Request request)
    {
        try
        {
            // The request is read for query values below, so it is validated before any of them
            // are used.
            Ensure.ArgumentNotNull(request, nameof(request));

            // From and UpTo are formatted with the invariant culture so the query text does not
            // change with the server's culture settings.
            var queryParams = new NameValueCollection
            {
                {"From", request.From.ToString(CultureInfo.InvariantCulture) },
                {"UpTo", request.UpTo.ToString(CultureInfo.InvariantCulture) },
                {"Type", request.Type.ToString() }
            };

            // A null BalanceType is left out of the query entirely rather than sent as an empty
            // value.
            if (request.BalanceType is not null)
                queryParams.Add("BalanceType", request.BalanceType.ToString());

            var response = await _client.GetAsync(UriBuilder("report/BalanceDetailsSheet/FourColumns"), queryParams, GetHeaders(request));

            CheckResponseStatusCode(response);

            var result = Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetFourColumnsBalanceDetailsSheet.Response>>(response.Content!).Data;
            return result;
        }
        catch (Exception ex)
        {
            // throw; without the exception variable keeps the original stack trace.
            throw;
        }
    }

    /// <summary>
    /// No query parameters are sent; the request only feeds GetHeaders, so the result depends on
    /// the endpoint and headers alone.
    /// </summary>
    public async Task<List<AccountingGetGeneralAccountGroupType.Response>?> AccountingGetGeneralAccountGroupType(AccountingGetGeneralAccountGroupType.Request request)
    {
        try
        {
            var response = await _client.GetAsync(UriBuilder("generalAccountGroup/Type"), headers: GetHeaders(request));

            CheckResponseStatusCode(response);

            var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetGeneralAccountGroupType.Response>>>(response.Content!).Data;
            return result;
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Returns one page of general ledger rows; paging is requested through PageSize and
    /// PageNumber, which are always sent alongside the date range.
    /// </summary>
    public async Task<PagedList<AccountingGeneralLedger.Response>?> AccountingGeneralLedger(AccountingGeneralLedger.Request request)
    {
        try
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var queryParams = new NameValueCollection
            {
                {"From", request.From.ToString(CultureInfo.InvariantCulture) },
                {"UpTo", request.UpTo.ToString(CultureInfo.InvariantCulture) },
                {"PageSize", request.PageSize.ToString() },
                {"PageNumber", request.PageNumber.ToString() }
            };

            // AccountingObjectId narrows the ledger only when present; a null value leaves the
            // query covering all objects.
            if (request.AccountingObjectId is not null)
                queryParams.Add("AccountingObjectId", request.AccountingObjectId.ToString());

            var response = await _client.GetAsync(UriBuilder("report/GeneralLedger"), queryParams, GetHeaders(request));

            CheckResponseStatusCode(response);

            var result = Deserialize<BaseAlbenorAccountingResponseDto<PagedList<AccountingGeneralLedger.Response>>>(response.Content!).Data;
            return result;
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Lists base types for accounting persons; as with the other lookup reads, only headers come
    /// from the request.
    /// </summary>
    public async Task<List<AccountingGetAccountingPersonBaseType.Response>?> AccountingGetAccountingPersonBaseType(AccountingGetAccountingPersonBaseType.Request request)
    {
        try
        {
            var response = await _client.GetAsync(UriBuilder("AccountingPerson/BaseType"), headers: GetHeaders(request));

            CheckResponseStatusCode(response);

            var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetAccountingPersonBaseType.Response>>>(response.Content!).Data;
            return result;
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Lists sub types for accounting persons; the request is used only to build headers.
    /// </summary>
    public async Task<List<AccountingGetAccountingPersonSubType.Response>?> AccountingGetAccountingPersonSubType(AccountingGetAccountingPersonSubType.Request request)
    {
        try
        {
            var response = await _client.GetAsync(UriBuilder("AccountingPerson/SubType"), headers: GetHeaders(request));

            CheckResponseStatusCode(response);

            var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetAccountingPersonSubType.Response>>>(response.Content!).Data;
            return result;
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Returns a filtered, sorted page of installments. Every filter is optional and added only
    /// when set, so a request with all filters null sends just the two paging values.
    /// </summary>
    public async Task<PagedList<AccountingGetInstallmentModel.Response>?> AccountingGetInstallment(AccountingGetInstallmentModel.Request request)
    {
        try
        {
            var queryParams = new NameValueCollection();

            if (request.From is not null)
                queryParams.Add("From", request.From.Value.ToString(CultureInfo.InvariantCulture));

            // OrderBy and OrderType are cast to int, so the query carries their numeric value
            // rather than a name, for example a value of 2 is sent as "2".
            if (request.OrderBy is not null)
                queryParams.Add("OrderBy", ((int)request.OrderBy.Value).ToString());

            if (request.OrderType is not null)
                queryParams.Add("OrderType", ((int)request.OrderType.Value).ToString());

            if (request.UpTo is not null)
                queryParams.Add("UpTo", request.UpTo.Value.ToString(CultureInfo.InvariantCulture));

            if (request.AccountingObjectId is not null)
                queryParams.Add("AccountingObjectId", request.AccountingObjectId.ToString());

            // The DuDateFrom and DuDateUpTo bounds use the invariant culture like From and UpTo,
            // keeping all date text in one format.
            if (request.DuDateFrom is not null)
                queryParams.Add("DuDateFrom", request.DuDateFrom.Value.ToString(CultureInfo.InvariantCulture));

            if (request.DuDateUpTo is not null)
                queryParams.Add("DuDateUpTo", request.DuDateUpTo.Value.ToString(CultureInfo.InvariantCulture));

            // Overdue, Paid and Settled are independent; each is sent only when set, so leaving
            // one null applies no filter on that flag.
            if (request.Overdue is not null)
                queryParams.Add("Overdue", request.Overdue.ToString());

            if (request.Paid is not null)
                queryParams.Add("Paid", request.Paid.ToString());

            if (request.Settled is not null)
                queryParams.Add("Settled", request.Settled.ToString());

            // Paging values are added unconditionally after the filters, so every installment
            // query is paged.
            queryParams.Add("PageSize", request.PageSize.ToString());
            queryParams.Add("PageNumber", request.PageNumber.ToString());

            var response = await _client.GetAsync(UriBuilder("Installment"), queryParams, GetHeaders(request));

            CheckResponseStatusCode(response);

            var result = Deserialize<BaseAlbenorAccountingResponseDto<PagedList<AccountingGetInstallmentModel.Response>>>(response.Content!).Data;
            return result;
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Fetches information on the latest account document; no query parameters are sent.
    /// </summary>
    public async Task<AccountingGetLatestAccountDocumentInfoModel.Response?> AccountingGetLatestAccountDocumentInfo(AccountingGetLatestAccountDocumentInfoModel.Request request)
    {
        try
        {
            var response = await _client.GetAsync(UriBuilder("AccountDocument/LatestInfo"), headers:GetHeaders(request));

            CheckResponseStatusCode(response);

            var result = Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetLatestAccountDocumentInfoModel.Response>>(response.Content!).Data;
            return result;
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Looks up a single material; the Id goes into the URL path through interpolation, not into
    /// the query string, so Id 15 requests Material/GetById/15.
    /// </summary>
    public async Task<AccountingGetMaterialByIdModel.Response?> AccountingGetMaterialById(AccountingGetMaterialByIdModel.Request request)
    {
        try
        {
            var response = await _client.GetAsync(UriBuilder($"Material/GetById/{request.Id}"), headers: GetHeaders(request));

            CheckResponseStatusCode(response);

            // The envelope's Data is returned as is, so the caller receives null whenever the
            // response carries no data.
            var result = Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetMaterialByIdModel.Response>>(response.Content!).Data;
            return result;
        }
        catch (Exception ex)
        {
            throw;
        }
    }
}
