/*
 * Wraps read calls to a remote accounting service's HTTP API for account documents, account types,
 * accounting objects and accounting persons. Each method follows one path: build the endpoint
 * address with UriBuilder, collect the request's headers with GetHeaders, send the call through
 * the shared restClient, run CheckResponseStatusCode on the result, and only then deserialize the
 * body. Filters travel either as query parameters gathered in a NameValueCollection or, for the
 * accounting-object searches, as the request object itself in a POST body. Paged endpoints yield
 * PagedList results, while the others yield plain lists or single objects.
 */
using System.Collections.Specialized;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using Microsoft.Extensions.Configuration;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Exceptions;
using VelraNo.Services.Responses.PagedList;
using RestSharp;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
{
    public async Task<List<AccountingGetAccountDocumentStatusModel.Response>> AccountDocumentStatus(AccountingGetAccountDocumentStatusModel.Request request)
    {
        // No query parameters are sent here; the request object only supplies headers through
        // GetHeaders.
        var result = await restClient.GetAsync(UriBuilder("AccountDocument/Status"), null, GetHeaders(request));
        // The status check runs before Content is deserialized, so the body is parsed only after
        // the response has passed CheckResponseStatusCode.
        CheckResponseStatusCode(result);
        // Every endpoint wraps its payload in BaseAlbenorAccountingResponseDto, and only Data is
        // returned to the caller.
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetAccountDocumentStatusModel.Response>>>(result.Content).Data;
    }

    public async Task<List<AccountingGetAccountDocumentTypeModel.Response>> AccountDocumentType(AccountingGetAccountDocumentTypeModel.Request request)
    {
        var result = await restClient.GetAsync(UriBuilder("AccountDocument/Type"), null, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetAccountDocumentTypeModel.Response>>>(result.Content).Data;
    }

    /// <summary>
    /// Builds the query string only from the filters that are set, so unset filters are left out
    /// rather than sent empty.
    /// </summary>
    public async Task<PagedList<AccountingGetAccountDocumentsModel.Response>> GetAccountDocuments(AccountingGetAccountDocumentsModel.Request request)
    {
        var parameters = new NameValueCollection();
        // From and UpTo are nullable, and HasValue guards them, so ToString yields the inner
        // value's text, never an empty string.
        if (request.From.HasValue) parameters.Add("From", request.From.ToString());
        // OrderBy and OrderType are sent as their numeric enum values, not their names; a member
        // whose underlying value is 2 goes out as "2".
        if (request.OrderBy.HasValue) parameters.Add("OrderBy", ((int)request.OrderBy.Value).ToString());
        if (request.OrderType.HasValue) parameters.Add("OrderType", ((int)request.OrderType.Value).ToString());
        if (request.UpTo.HasValue) parameters.Add("UpTo", request.UpTo.ToString());
        if (request.AccountingObjectId.HasValue) parameters.Add("AccountingObjectId", request.AccountingObjectId.ToString());
        if (request.CustomType.HasValue) parameters.Add("CustomType", request.CustomType.ToString());
        if (request.CustomId.HasValue) parameters.Add("CustomId", request.CustomId.ToString());
        // CreatorId is omitted only when null or empty, while Description below is also omitted
        // when it holds only whitespace.
        if (!string.IsNullOrEmpty(request.CreatorId)) parameters.Add("CreatorId", request.CreatorId);
        // The ids are sent as one comma-joined value under the lower-case key "ids", so [3, 7, 9]
        // becomes "3,7,9". A null or empty collection adds nothing.
        if (request.Ids?.Any() == true) parameters.Add("ids", string.Join(',', request.Ids));
        if (!string.IsNullOrWhiteSpace(request.Description)) parameters.Add("Description", request.Description);
        // These three parameters are added unconditionally, so their default values are sent even
        // when the caller never set them.
        parameters.Add("LoadRevokedDocument", request.LoadRevokedDocument.ToString());
        parameters.Add("PageSize", request.PageSize.ToString());
        parameters.Add("PageNumber", request.PageNumber.ToString());

        var result = await restClient.GetAsync(UriBuilder("AccountDocument"), parameters, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<PagedList<AccountingGetAccountDocumentsModel.Response>>>(result.Content).Data;
    }

    public async Task<List<AccountingGetAccountTypes.Response>> AccountingGetAccountType(AccountingGetAccountTypes.Request request)
    {
        var result = await restClient.GetAsync(UriBuilder("Accounts/Type"), null, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetAccountTypes.Response>>>(result.Content).Data;
    }

    public async Task<AccountingGetAccountingObjectBalanceModel.Response> AccountingGetAccountingObjectBalance(AccountingGetAccountingObjectBalanceModel.Request request)
    {
        // The object id is placed in the path rather than the query string.
        var result = await restClient.GetAsync(UriBuilder($"accountingobject/{request.AccountingObjectId}/balance"), null, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetAccountingObjectBalanceModel.Response>>(result.Content).Data;
    }

    public async Task<PagedList<AccountingGetAccountingObjectsModel.Response>> AccountingGetAccountingObjects(AccountingGetAccountingObjectsModel.Request request)
    {
        // Search criteria go as the POST body, and the same request object also supplies the
        // headers.
        var result = await restClient.PostAsync(UriBuilder("AccountingObject/get"), request, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<PagedList<AccountingGetAccountingObjectsModel.Response>>>(result.Content).Data;
    }

    public async Task<List<AccountingGetAccountingObjectsModel.Response>> AccountingGetAccountingObjectList(AccountingGetAccountingObjectsModel.Request request)
    {
        // Takes the same request type and body as AccountingGetAccountingObjects, but this
        // endpoint returns an unpaged List instead of a PagedList.
        var result = await restClient.PostAsync(UriBuilder("AccountingObject/getList"), request, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetAccountingObjectsModel.Response>>>(result.Content).Data;
    }

    public async Task<AccountingGetAccountingPersonById.Response> AccountingPersonGetById(AccountingGetAccountingPersonById.Request request)
    {
        // The person id is interpolated straight into the path segment.
        var result = await restClient.GetAsync(UriBuilder($"AccountingPerson/{request.Id}"), null, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetAccountingPersonById.Response>>(result.Content).Data;
    }

    public async Task<PagedList<AccountingGetAccountingPersons.Response>> AccountingGetAccountingPersons(AccountingGetAccountingPersons.Request request)
    {
        var parameters = new NameValueCollection();
        if (request.Id.HasValue) parameters.Add("Id", request.Id.ToString());
        if (request.CustomId.HasValue) parameters.Add("CustomId", request.CustomId.ToString());
        // The name filters are checked only for null, so an empty string is still sent as an empty
        // parameter.
        if (request.FirstName != null) parameters.Add("FirstName", request.FirstName);
        if (request.LastName != null) parameters.Add("LastName", request.LastName);
        if (request.Name != null) parameters.Add("Name", request.Name);
        // Paging values are always sent, just as in GetAccountDocuments.
        parameters.Add("PageSize", request.PageSize.ToString());
        parameters.Add("PageNumber", request.PageNumber.ToString());

        var result = await restClient.GetAsync(UriBuilder("AccountingPerson"), parameters, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<PagedList<AccountingGetAccountingPersons.Response>>>(result.Content).Data;
    }
}
