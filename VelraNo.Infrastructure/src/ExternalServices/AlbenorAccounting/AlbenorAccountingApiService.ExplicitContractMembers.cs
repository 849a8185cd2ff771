/*
 * Wraps the accounting service's HTTP endpoints as explicit implementations of
 * IAlbenorAccountingApiService, so these members can be called only through that interface. Every
 * method follows one path. It builds a relative URI with UriBuilder and adds either query pairs
 * (GET) or the request object as body (POST/PUT). It attaches headers from GetHeaders, sends
 * through the shared _httpClient and passes the response to CheckResponseStatusCode. Only then
 * does it deserialize the content as a BaseAlbenorAccountingResponseDto envelope and return the
 * envelope's Data.
 */
using AutoMapper;
using DNTCommon.Web.Core;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingSets;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;
using VelraNo.Application.Helpers;
using RestSharp;
using System.Collections.Specialized;
using System.Web;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetWidelyUsedAccountingObjectsModel;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;
public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
{
    async Task<List<Response>?> IAlbenorAccountingApiService.GetAccountingObjectsWidelyUsedAsync(Request request)
    {
        var query = new NameValueCollection();
        // SubsidiaryAccountId goes into the query only when it has a value. With null, the
        // parameter is left out entirely rather than sent as an empty string.
        if (request.SubsidiaryAccountId.HasValue)
            query.Add("SubsidiaryAccountId", $"{request.SubsidiaryAccountId}");

        var response = await _httpClient.GetAsync(UriBuilder($"AccountingObject/WidelyUsed"), query, GetHeaders(request));
        // The status check runs before deserialization in every method, so the status is handled
        // before the body is read as the success envelope.
        CheckResponseStatusCode(response);
        // The null-forgiving operators perform no check: if Deserialize returns null, reading Data
        // throws NullReferenceException. A null result comes back only when the envelope itself
        // carries a null Data.
        return Deserialize<BaseAlbenorAccountingResponseDto<List<Response>>>(response.Content!)!.Data;
    }
    async Task<AccountingLoginModel.Response?> IAlbenorAccountingApiService.AccountingLoginAsync(AccountingLoginModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Login passes null to GetHeaders instead of the request, unlike the calls that send a
        // request model; the register-center call below does the same.
        var response = await _httpClient.PostAsync(UriBuilder("account/login"), request, GetHeaders(Request: null));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingLoginModel.Response>>(response.Content!)!.Data;
    }

    async Task<AccountingPayInstallmentModel.Response?> IAlbenorAccountingApiService.AccountingPayInstallmentAsync(AccountingPayInstallmentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var response = await _httpClient.PostAsync(UriBuilder("Installment/Pay"), request , GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingPayInstallmentModel.Response>>(response.Content!)!.Data;
    }

    async Task<AccountingRegisterCenterModel.Response?> IAlbenorAccountingApiService.AccountingRegisterCenterAsync(AccountingRegisterCenterModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // As with login, GetHeaders receives null here rather than this request.
        var response = await _httpClient.PostAsync(UriBuilder("IntegratedApp"), request, GetHeaders(Request: null));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingRegisterCenterModel.Response>>(response.Content!)!.Data;
    }

    async Task<AccountingSalesOverviewByCustomerModel.Response?> IAlbenorAccountingApiService.AccountingSalesOverviewByCustomerAsync(AccountingSalesOverviewByCustomerModel.Request request)
    {
        // There is no Ensure.ArgumentNotNull here, so a null request throws NullReferenceException
        // when request.From is read.
        var query = new NameValueCollection();
        // From and UpTo are always sent, even when empty. String interpolation formats them with
        // the current culture, so the text the server receives depends on the thread's culture
        // settings.
        query.Add("From", $"{request.From}");
        query.Add("UpTo", $"{request.UpTo}");

        var response = await _httpClient.GetAsync(UriBuilder($"SaleFactor/SalesOverviewByCustomer"), query, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingSalesOverviewByCustomerModel.Response>>(response.Content!)!.Data;
    }

    async Task<AccountingSalesOverviewByMaterialModel.Response?> IAlbenorAccountingApiService.AccountingSalesOverviewByMaterialAsync(AccountingSalesOverviewByMaterialModel.Request request)
    {
        var query = new NameValueCollection();
        query.Add("From", $"{request.From}");
        query.Add("UpTo", $"{request.UpTo}");

        // This matches the by-customer and profit-and-loss overviews except for the path and the
        // response type.
        var response = await _httpClient.GetAsync(UriBuilder($"SaleFactor/SalesOverviewByMaterial"),query, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingSalesOverviewByMaterialModel.Response>>(response.Content!)!.Data;
    }

    async Task<AccountingSalesOverviewByProfitAndLossModel.Response?> IAlbenorAccountingApiService.AccountingSalesOverviewByProfitAndLossAsync(AccountingSalesOverviewByProfitAndLossModel.Request request)
    {
        var query = new NameValueCollection();
        query.Add("From", $"{request.From}");
        query.Add("UpTo", $"{request.UpTo}");

        var response = await _httpClient.GetAsync(UriBuilder($"SaleFactor/SalesOverviewByProfitAndLoss"), query, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingSalesOverviewByProfitAndLossModel.Response>>(response.Content!)!.Data;
    }

    async Task<List<AccountingCreateTaxInvoiceModel.Response>?> IAlbenorAccountingApiService.AccountingCreateTaxInvoiceAsync(AccountingCreateTaxInvoiceModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The envelope's Data here is a list of responses for the one request.
        var response = await _httpClient.PostAsync(UriBuilder("tax/invoice"), request, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingCreateTaxInvoiceModel.Response>>>(response.Content!)!.Data;
    }

    async Task<AccountingUpdateAccountDocumentModel.Response?> IAlbenorAccountingApiService.AccountingUpdateAccountDocumentAsync(AccountingUpdateAccountDocumentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Id appears in the path, and the whole request, Id included, is also sent as the body.
        // The cast to object makes overload resolution pick the PutAsync form that takes an object
        // body.
        var response = await _httpClient.PutAsync(UriBuilder($"AccountDocument/{request.Id}"), (object)request, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingUpdateAccountDocumentModel.Response>>(response.Content!)!.Data;
    }

    async Task<List<AccountingUpdateOrderLimitModel.Response>?> IAlbenorAccountingApiService.AccountingUpdateOrderLimitAsync(AccountingUpdateOrderLimitModel.Request request)
    {
        // The request goes into the body exactly as given, with no null check, and the envelope
        // carries a list of responses.
        var response = await _httpClient.PostAsync(UriBuilder($"Material/UpdateOrderLimit"), request, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingUpdateOrderLimitModel.Response>>>(response.Content!)!.Data;
    }

    async Task<AccountingUpdateSubsidiaryAccount.Response?> IAlbenorAccountingApiService.AccountingUpdateSubsidiaryAccount(AccountingUpdateSubsidiaryAccount.Request request)
    {
        // This update is sent with POST, unlike the PUT used for account documents, and Id is in
        // the path. request.Id is read with no null check, so a null request throws
        // NullReferenceException before anything is sent.
        var response = await _httpClient.PostAsync(UriBuilder($"SubsidiaryAccount/{request.Id}"), request, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingUpdateSubsidiaryAccount.Response>>(response.Content!)!.Data;
    }
}
