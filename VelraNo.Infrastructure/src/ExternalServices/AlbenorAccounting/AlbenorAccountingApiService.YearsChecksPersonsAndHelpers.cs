/*
 * Wraps an external accounting HTTP API covering financial years, installments, checks, accounting
 * persons, account types and groups, tax info and invoices, and subsidiary ledgers, with one async
 * method per operation. Every public method follows the same order: build the URL with UriBuilder,
 * build headers from the request's access token, send through the shared _httpService, then pass
 * the RestSharp response to CheckResponseStatusCode. Methods that return a value deserialize the
 * body with Newtonsoft.Json only after that check has passed, because the check rejects empty
 * bodies and "errors" payloads that would otherwise be parsed as data. Plain lists are unwrapped
 * from a Data property on a response wrapper, while paged, create and single-item calls read the
 * body directly as their model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelraNo.Application;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;
namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
{
    /// <summary>
    /// Posts the request to FinancialYear and reads the whole reply body as the create response,
    /// not through the Data wrapper that the list calls use.
    /// </summary>
    public async Task<AccountingFinancialYearCreateModel.Response> CreateFinancialYearAsync(
        AccountingFinancialYearCreateModel.Request request)
    {
        // The guard runs before headers are built or anything is sent, so a null request fails
        // here as an argument error.
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder("FinancialYear");
        var headers = GetHeaders(request);
        var response = await _httpService.PostAsync<AccountingFinancialYearCreateModel.Request>(uri, request, headers);
        CheckResponseStatusCode(response);
        return Deserialize<AccountingFinancialYearCreateModel.Response>(response.Content);
    }

    public async Task UpdateFinancialYearAsync(AccountingFinancialYearUpdateModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The id goes into the path, so for Id 5 the URL ends in /api/FinancialYear/5, and the
        // whole request object is passed as the PUT body.
        var uri = UriBuilder($"FinancialYear/{request.Id}");
        var headers = GetHeaders(request);
        var response = await _httpService.PutAsync(uri, request, headers);
        // No result is read, but CheckResponseStatusCode still requires a non-empty body, so an
        // update only counts as successful when the server returns some content.
        CheckResponseStatusCode(response);
    }

    public async Task DeleteFinancialYearAsync(AccountingFinancialYearDeleteModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder($"FinancialYear/{request.Id}");
        var headers = GetHeaders(request);
        // DELETE sends no body, and the request is used only for the path id and the headers.
        var response = await _httpService.DeleteAsync(uri, headers);
        CheckResponseStatusCode(response);
    }

    public async Task<List<AccountingFinancialYearGetModel.Response>> GetFinancialYearAsync(
        AccountingFinancialYearGetModel.Request request)
    {
        // Search is interpolated before it is escaped, which turns null into an empty string,
        // because Uri.EscapeDataString throws on null. For Search "a b&c" the query gets
        // Search=a%20b%26c. Page and Size are written as they format, without escaping.
        var uri = UriBuilder($"FinancialYear?Search={Uri.EscapeDataString($"{request.Search}")}&Page={request.Page}&Size={request.Size}");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        // The body is read as a wrapper, and only its Data list is returned to the caller.
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingFinancialYearGetModel.Response>>>(response.Content).Data;
    }

    public async Task<string> CloseFinancialYearAsync(
        AccountingCloseFinancialYearModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder($"FinancialYear/Close");
        var headers = GetHeaders(request);
        var response = await _httpService.PostAsync<AccountingCloseFinancialYearModel.Request>(uri, request, headers);
        CheckResponseStatusCode(response);
        // Only the Message text comes back, read through the non-generic wrapper type because this
        // reply has no Data to unwrap.
        return Deserialize<BaseAlbenorAccountingResponseDto>(response.Content).Message;
    }

    public async Task<AccountingCreateInstallmentModel.Response> CreateInstallmentAsync(
        AccountingCreateInstallmentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder("Installment");
        var headers = GetHeadersBase(request);
        var response = await _httpService.PostAsync<AccountingCreateInstallmentModel.Request>(uri, request, headers);
        CheckResponseStatusCode(response);
        return Deserialize<AccountingCreateInstallmentModel.Response>(response.Content);
    }

    public async Task UpdateInstallmentAsync(AccountingUpdateInstallmentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder($"Installment/{request.Id}");
        var headers = GetHeaders(request);
        var response = await _httpService.PutAsync(uri, request, headers);
        CheckResponseStatusCode(response);
    }

    /// <summary>
    /// Without the guard, a null request would fail at request.Id with a NullReferenceException
    /// instead of an argument error.
    /// </summary>
    public async Task DeleteInstallmentAsync(AccountingDeleteInstallmentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder($"Installment/{request.Id}");
        var headers = GetHeaders(request);
        var response = await _httpService.DeleteAsync(uri, headers);
        CheckResponseStatusCode(response);
    }

    public async Task<PagedList<AccountingGetInstallmentModel.Response>> GetInstallmentsAsync(
        AccountingGetInstallmentModel.Request request)
    {
        // The filters the caller sets (the accounting object and whether overdue) and the page go
        // as the query, as the financial years' list sends its own.
        var uri = UriBuilder($"Installment?AccountingObjectId={request.AccountingObjectId}&Overdue={request.Overdue}&PageNumber={request.PageNumber}&PageSize={request.PageSize}");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        // The paged list is read straight from the body rather than unwrapped from Data, so the
        // reply must already have the PagedList shape.
        return Deserialize<PagedList<AccountingGetInstallmentModel.Response>>(response.Content);
    }

    public async Task<AccountingPayInstallmentModel.Response> PayInstallmentAsync(
        AccountingPayInstallmentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Payment posts to its own PayedInstallment path rather than Installment/{Id}, so the
        // installment and payment details travel in the body.
        var uri = UriBuilder("PayedInstallment");
        var headers = GetHeaders(request);
        var response = await _httpService.PostAsync<AccountingPayInstallmentModel.Request>(uri, request, headers);
        CheckResponseStatusCode(response);
        return Deserialize<AccountingPayInstallmentModel.Response>(response.Content);
    }

    public async Task<List<AccountingGetFeatureInstallmentModel.Response>> GetFeatureInstallmentsAsync(
        AccountingGetFeatureInstallmentModel.Request request)
    {
        var uri = UriBuilder($"Installment/FeaturedInstallments");
        // Here the request is read only for headers, so a null request still goes out carrying
        // just the ApiSecret header.
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetFeatureInstallmentModel.Response>>>(response.Content).Data;
    }

    public async Task<List<AccountingGetOverdoueInstallmentModel.Response>> GetOverdueInstallmentsAsync(
        AccountingGetOverdoueInstallmentModel.Request request)
    {
        // Like the featured list, this sends no query, and the result is the Data list of the
        // wrapper.
        var uri = UriBuilder($"Installment/OverdueInstallments");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetOverdoueInstallmentModel.Response>>>(response.Content).Data;
    }

    public async Task<AccountingCreateCheckModel.Response> CreateCheckAsync(
        AccountingCreateCheckModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder("Check");
        var headers = GetHeadersBase(request);
        var response = await _httpService.PostAsync<AccountingCreateCheckModel.Request>(uri, request, headers);
        CheckResponseStatusCode(response);
        return Deserialize<AccountingCreateCheckModel.Response>(response.Content);
    }

    public async Task UpdateCheckAsync(
        AccountingUpdateCheckModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder($"Check/{request.Id}");
        var headers = GetHeaders(request);
        var response = await _httpService.PutAsync(uri, request, headers);
        CheckResponseStatusCode(response);
    }

    public async Task DeleteCheckAsync(
        AccountingDeleteCheckModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder($"Check/{request.Id}");
        var headers = GetHeaders(request);
        var response = await _httpService.DeleteAsync(uri, headers);
        CheckResponseStatusCode(response);
    }

    public async Task<PagedList<AccountingGetCheckModel.Response>> GetChecksAsync(
        AccountingGetCheckModel.Request request)
    {
        // Search, From and To are interpolated and then escaped, so a null becomes an empty value
        // and any spaces, slashes or colons produced by their formatting are percent-encoded.
        // Page, Size, CenterId and PersonId go in as they format, and a null among them still
        // leaves its name with an empty value, such as PersonId=.
        var uri = UriBuilder(
            $"Check?Search={Uri.EscapeDataString($"{request.Search}")}&Page={request.Page}&Size={request.Size}&CenterId={request.CenterId}&From={Uri.EscapeDataString($"{request.From}")}&To={Uri.EscapeDataString($"{request.To}")}&PersonId={request.PersonId}");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        return Deserialize<PagedList<AccountingGetCheckModel.Response>>(response.Content);
    }

    public async Task<List<AccountingGetCheckStatusModel.Response>> GetCheckStatusAsync(
        AccountingGetCheckStatusModel.Request request)
    {
        // CheckStatus takes no query, so the request contributes only its access token.
        var uri = UriBuilder($"CheckStatus");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetCheckStatusModel.Response>>>(response.Content).Data;
    }

    public async Task<AccountingCreateAccountingPerson.Response> CreateAccountingPersonAsync(
        AccountingCreateAccountingPerson.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder("AccountingPerson");
        var headers = GetHeadersBase(request);
        var response = await _httpService.PostAsync<AccountingCreateAccountingPerson.Request>(uri, request, headers);
        CheckResponseStatusCode(response);
        return Deserialize<AccountingCreateAccountingPerson.Response>(response.Content);
    }

    public async Task UpdateAccountingPersonAsync(
        AccountingUpdateAccountingPerson.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder($"AccountingPerson/{request.Id}");
        var headers = GetHeaders(request);
        var response = await _httpService.PutAsync(uri, request, headers);
        CheckResponseStatusCode(response);
    }

    public async Task DeleteAccountingPersonAsync(
        AccountingDeleteAccountingPerson.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder($"AccountingPerson/{request.Id}");
        var headers = GetHeaders(request);
        var response = await _httpService.DeleteAsync(uri, headers);
        CheckResponseStatusCode(response);
    }

    public async Task<PagedList<AccountingGetAccountingPersons.Response>> GetAccountingPersonsAsync(
        AccountingGetAccountingPersons.Request request)
    {
        // No query string is built, so nothing from the request except its access token reaches
        // the server; the reply is still read as a PagedList.
        var uri = UriBuilder($"AccountingPerson");
        var headers = GetHeadersBase(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        return Deserialize<PagedList<AccountingGetAccountingPersons.Response>>(response.Content);
    }

    public async Task<AccountingGetAccountingPersonById.Response> GetAccountingPersonByIdAsync(
        AccountingGetAccountingPersonById.Request request)
    {
        var uri = UriBuilder($"AccountingPerson/{request.Id}");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        // A body that is the JSON literal null passes CheckResponseStatusCode, since it is not an
        // object with errors, and then deserializes to null, which is returned as is.
        return Deserialize<AccountingGetAccountingPersonById.Response>(response.Content);
    }

    public async Task<List<AccountingGetAccountingPersonBaseType.Response>> GetGetAccountingPersonBaseTypesAsync(
        AccountingGetAccountingPersonBaseType.Request request)
    {
        var uri = UriBuilder($"AccountingPersonBaseType");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetAccountingPersonBaseType.Response>>>(response.Content).Data;
    }

    public async Task<List<AccountingGetAccountingPersonSubType.Response>> GetGetAccountingPersonSubTypesAsync(
        AccountingGetAccountingPersonSubType.Request request)
    {
        var uri = UriBuilder($"AccountingPersonSubType");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetAccountingPersonSubType.Response>>>(response.Content).Data;
    }

    #region Privates

    /// <summary>
    /// No serializer settings are passed, so JsonConvert's defaults apply. Every caller runs
    /// CheckResponseStatusCode first, so content here is non-empty JSON.
    /// </summary>
    private TResult Deserialize<TResult>(string content)
    {
        return JsonConvert.DeserializeObject<TResult>(content);
    }

    /// <summary>
    /// Every endpoint path is appended after "/api/". For example, "FinancialYear/5" becomes
    /// "{_baseUrl}/api/FinancialYear/5". Callers put query strings into the path themselves, and
    /// nothing is encoded here, so a caller escapes text values such as Search itself; a null value
    /// gives an empty parameter such as "Search=".
    /// </summary>
    private string UriBuilder(string url)
    {
        return $"{_baseUrl}/api/{url}";
    }

    /// <summary>
    /// Either throws or returns normally, and callers read response.Content only after it returns.
    /// The checks run in a fixed order: no response, four specific status codes, empty body, then
    /// an "errors" property. Any other status, whether 2xx or another 4xx, passes when the body is
    /// non-empty and has no errors.
    /// </summary>
    private void CheckResponseStatusCode(RestSharp.RestResponse response)
    {
        // RestSharp reports status 0 when no HTTP response arrived at all, for example on a
        // refused connection or timeout. Each branch below throws BadRequestException with a fixed
        // message.
        if (response.StatusCode == 0)
        {
            throw new BadRequestException("سرویس حسابداری در دسترس نمی باشد به پشتیبانی مراجعه کنید");
        }

        // A 401 gets its own message, which tells authentication failures apart from the others.
        // Authorization is only sent when the request carried a token.
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            throw new BadRequestException("احراز هویت در سرور حسابداری انجام نشد");
        }

        if (response.StatusCode == HttpStatusCode.InternalServerError)
        {
            throw new BadRequestException("خطایی در سرور حسابداری رخ داده است");
        }

        // For 404, as for the codes above, the reply body is never read, so any detail the server
        // put in it is dropped.
        if (response.StatusCode == HttpStatusCode.NotFound)
        {
            throw new BadRequestException("خدمت مورد نظر در سرویس حسابداری یافت نشد");
        }

        if (response.StatusCode == HttpStatusCode.MethodNotAllowed)
        {
            // For 405 the status name itself is used as the message.
            throw new BadRequestException("MethodNotAllowed");
        }

        // This check must stay ahead of JToken.Parse and Deserialize, because both fail on a null
        // or empty string. It also means a 2xx reply with an empty body is treated as an error, so
        // even Update and Delete calls expect some body back.
        if (string.IsNullOrWhiteSpace(response?.Content))
        {
            throw new BadRequestException("پاسخی از سرور حسابداری دریافت نشد");
        }

        // The body is parsed as JSON and, when it is an object, only its "errors" property is read.
        // A non-object body, a missing property, or one with no children, yields null or empty and
        // the call counts as successful.
        var errors = (JToken.Parse(response.Content) as JObject)?["errors"]?.ToList();
        if (errors?.Any() == true)
        {
            // Values<string>() takes each value under "errors" as a string, and the strings are
            // joined with commas. For an "errors" array ["x","y"], the exception message is "x,y".
            throw new BadRequestException(string.Join(',', errors.Values<string>()));
        }
    }

    /// <summary>
    /// Builds the headers for requests based on BaseAlbenorAccountingRequest. ApiSecret is always
    /// sent. Authorization is added only when the request carries a non-empty AccessToken. A null
    /// request is allowed and yields only the secret.
    /// </summary>
    private Dictionary<string, string> GetHeaders(BaseAlbenorAccountingRequest request = null)
    {
        // A new dictionary is built on each call, so the Authorization header added for one
        // request never carries into another.
        var headers = new Dictionary<string, string>
        {
            { "ApiSecret", AlbenorAccountingConstants.ApiSecret }
        };

        if (!string.IsNullOrEmpty(request?.AccessToken))
        {
            // The token is sent after a lowercase "bearer " prefix. An empty token is treated the
            // same as null, so no Authorization header is added.
            headers.Add("Authorization", $"bearer {request.AccessToken}");
        }

        return headers;
    }

    /// <summary>
    /// Same headers as GetHeaders, but for requests derived from
    /// BaseAlbenorAccountingByCenterRequest. The Create calls for installments, cheques and
    /// accounting persons use this overload, as does GetAccountingPersonsAsync.
    /// </summary>
    private Dictionary<string, string> GetHeadersBase(BaseAlbenorAccountingByCenterRequest request = null)
    {
        var headers = new Dictionary<string, string>
        {
            { "ApiSecret", AlbenorAccountingConstants.ApiSecret }
        };

        if (!string.IsNullOrEmpty(request?.AccessToken))
        {
            headers.Add("Authorization", $"bearer {request.AccessToken}");
        }

        return headers;
    }

    public async Task<List<AccountingGetAccountTypes.Response>> GetAccountTypes(
        AccountingGetAccountTypes.Request request)
    {
        // Account types come back as the wrapper's Data list. The request is read only for
        // headers, so a null request is sent with the secret alone.
        string uri = UriBuilder($"AccountType");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetAccountTypes.Response>>>(response.Content).Data;
    }

    public async Task<AccountingCreateGeneralAccountGroupModel.Response> CreateGeneralAccountGroupAsync(
        AccountingCreateGeneralAccountGroupModel.Request request)
    {
        string uri = UriBuilder("generalAccountGroup");
        // With no null guard, a null request gives headers holding only ApiSecret and is passed on
        // unchanged to PostAsync.
        var headers = GetHeaders(request);
        var response = await _httpService.PostAsync<AccountingCreateGeneralAccountGroupModel.Request>(uri, request, headers);
        CheckResponseStatusCode(response);
        return Deserialize<AccountingCreateGeneralAccountGroupModel.Response>(response.Content);
    }

    public async Task UpdateGeneralAccountGroupAsync(AccountingUpdateGeneralAccountGroupModel.Request request)
    {
        // A null request throws NullReferenceException at request.Id before anything is sent.
        string uri = UriBuilder($"generalAccountGroup/{request.Id}");
        var headers = GetHeaders(request);
        var response = await _httpService.PutAsync(uri, request, headers);
        CheckResponseStatusCode(response);
    }

    public async Task DeleteGeneralAccountGroupAsync(AccountingDeleteGeneralAccountGroupModel.Request request)
    {
        string uri = UriBuilder($"generalAccountGroup/{request.Id}");
        var headers = GetHeaders(request);
        var response = await _httpService.DeleteAsync(uri, headers);
        CheckResponseStatusCode(response);
    }
    
    public async Task<List<AccountingGetGeneralAccountGroupType.Response>> GetGeneralAccountGroupTypes(
        AccountingGetGeneralAccountGroupType.Request request)
    {
        // Uses the same path as the create call, but as a GET the groups arrive inside the
        // wrapper's Data list.
        string uri = UriBuilder($"generalAccountGroup");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetGeneralAccountGroupType.Response>>>(response.Content).Data;
    }
    
    public async Task UpdateTaxInfoAsync(AccountingUpdateTaxInfoModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The update is sent as a POST to a fixed path, so the body alone says which tax info is
        // changed.
        var uri = UriBuilder($"tax/UpdateTaxInfo");
        var headers = GetHeaders(request);
        var response = await _httpService.PostAsync(uri, request, headers);
        CheckResponseStatusCode(response);
    }
    
    public async Task<AccountingGetTaxInfoModel.Response> GetTaxInfoAsync(AccountingGetTaxInfoModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri =
            UriBuilder($"tax/TaxInfo?orderNumber={request.OrderNumber}&&taxCompanyType={request.TaxCompanyType}");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        return Deserialize<AccountingGetTaxInfoModel.Response>(response.Content);
    }
    
    public async Task<List<AccountingCreateTaxInvoiceModel.Response>> SendTaxInvoiceAsync(
        AccountingCreateTaxInvoiceModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var uri = UriBuilder($"tax");
        var headers = GetHeaders(request);
        var response = await _httpService.PostAsync<AccountingCreateTaxInvoiceModel.Request>(uri, request, headers);
        this.CheckResponseStatusCode(response);
        // A single invoice request yields a list of results, taken from the wrapper's Data.
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingCreateTaxInvoiceModel.Response>>>(response.Content).Data;
    }
    
    public async Task UpdateSubsidiaryAccountLedgerAsync(AccountingCreateSubsidiaryAccountLedgerModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The body is the create model, posted to the collection path SubsidiaryAccountLedger
        // rather than to an id path.
        var uri = UriBuilder($"SubsidiaryAccountLedger");
        var headers = GetHeaders(request);
        var response = await _httpService.PostAsync(uri, request, headers);
        CheckResponseStatusCode(response);
    }
    
    public async Task<List<AccountingGetSubsidiaryAccountLedgerModel.Response>> GetSubsidiaryAccountLedgerAsync(
        AccountingGetSubsidiaryAccountLedgerModel.Request request)
    {
        // Search is made null-safe and escaped the same way as the other searches. OrderNumber is
        // placed raw.
        var uri = UriBuilder($"SubsidiaryAccountLedger?Search={Uri.EscapeDataString($"{request.Search}")}&OrderNumber={request.OrderNumber}");
        var headers = GetHeaders(request);
        var response = await _httpService.GetAsync(uri, headers: headers);
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetSubsidiaryAccountLedgerModel.Response>>>(response.Content).Data;
    }
    public async Task DeleteSubsidiaryAccountLedgerAsync(AccountingDeleteSubsidiaryAccountLedgerModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The ledger entry is addressed by its id in the path, and the DELETE carries no body.
        var uri = UriBuilder($"SubsidiaryAccountLedger/{request.Id}");
        var headers = GetHeaders(request);
        var response = await _httpService.DeleteAsync(uri, headers);
        CheckResponseStatusCode(response);
    }
    #endregion
}
