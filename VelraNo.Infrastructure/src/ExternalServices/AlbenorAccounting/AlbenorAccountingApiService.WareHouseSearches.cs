/*
 * Reads warehouse data from the external accounting service: warehouse lists and single
 * warehouses, warehouse materials, warehouse rotations and warehouse transfers. Each method
 * follows the same path. It builds a request from the caller's model, sends it through the
 * injected restClientProvider with headers from GetHeaders, passes the raw reply to
 * CheckResponseStatusCode, and then deserializes the content into BaseAlbenorAccountingResponseDto
 * and returns only its Data. Filters go out in one of three ways: as query parameters, as an id in
 * the route, or as the whole request object posted as a body. None of these methods keeps state
 * between calls.
 */
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCenters;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetWidelyUsedAccountingObjectsModel;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingPeriods;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;
using VelraNo.Application.ExternalServices.AlbenorAccounting.Models;
using VelraNo.Application.Features.Auth.Queries.GetClientAccessToken;
using VelraNo.Domain.AccountingAgg;
using VelraNo.Infrastructure.ExternalServices.AlbenorAccounting.ResponseModels;
using VelraNo.Infrastructure.Tools;
using VelraNo.Infrastructure.Tools.Security;
using VelraNo.Infrastructure.Tools.Security.CryptographyProvider;
using VelraNo.License.GrpcServices.LicenseServer;
using VelraNo.Services.Responses.PagedList;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Authenticators.OAuth2;
using System.Collections.Specialized;
using System.Dynamic;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
{
    #region WareHouse

    /// <summary>
    /// Returns the page of warehouses that the service sends, already shaped as a PagedList, so
    /// paging comes from the remote reply rather than from local code.
    /// </summary>
    public async Task<PagedList<AccountingGetWareHousesModel.Response>> GetWareHouses(
        AccountingGetWareHousesModel.Request request)
    {
        // Only filters that are set become query parameters, and each key is the property name
        // taken through nameof. For example, ClinicId 5 with every other filter null yields the
        // single pair ClinicId=5, and unset filters are left out instead of being sent empty.
        var reurestRequest = new NameValueCollection();
        if (request.ClinicId is not null)
            reurestRequest.Add(nameof(request.ClinicId), request.ClinicId.ToString());
        if (request.OfficeId is not null)
            reurestRequest.Add(nameof(request.OfficeId), request.OfficeId.ToString());
        if (request.DepartmentId is not null)
            reurestRequest.Add(nameof(request.DepartmentId), request.DepartmentId.ToString());
        if (request.Name is not null)
            reurestRequest.Add(nameof(request.Name), request.Name.ToString());
        
        // A GET to WareHouse/get; UriBuilder turns the relative path into the full address, and
        // the request model is also handed to GetHeaders.
        var response = await restClientProvider.GetAsync(UriBuilder("WareHouse/get"),
            reurestRequest,
            GetHeaders(request));

        // The reply goes through CheckResponseStatusCode before its content is read, so
        // deserialization only runs when that call returns normally.
        CheckResponseStatusCode(response);

        // The service wraps every payload in BaseAlbenorAccountingResponseDto; only its Data part
        // is returned, so a reply without data gives null rather than an empty page.
        var result = Deserialize<BaseAlbenorAccountingResponseDto<PagedList<AccountingGetWareHousesModel.Response>>>(response.Content).Data;
        return result;
    }

    /// <summary>
    /// Looks up one warehouse by putting the id into the route instead of the query. For example,
    /// Id 12 becomes WareHouse/GetById/12, and the null collection means no query parameters are
    /// added.
    /// </summary>
    public async Task<AccountingGetWareHouseByIdModel.Response> GetWarehouseById(AccountingGetWareHouseByIdModel.Request request)
    {
        var response = await restClientProvider.GetAsync(UriBuilder($"WareHouse/GetById/{request.Id}"),
            null,
            GetHeaders(request));

        CheckResponseStatusCode(response);

        // As in the list call, only the Data part of the wrapper is returned, so a reply without
        // data gives null to the caller.
        var result =
            Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetWareHouseByIdModel.Response>>(response.Content)
                .Data;
        return result;
    }

    #endregion

    #region Material

    /// <summary>
    /// Sends the same conditional-filter query as the warehouse list, but returns a plain list
    /// rather than a paged one.
    /// </summary>
    public async Task<List<AccountingGetMaterialsModel.Response>> GetMaterials(AccountingGetMaterialsModel.Request request)
    {
        var reurestRequest = new NameValueCollection();
        if (request.ClinicId is not null)
            reurestRequest.Add(nameof(request.ClinicId), request.ClinicId.ToString());
        if (request.OfficeId is not null)
            reurestRequest.Add(nameof(request.OfficeId), request.OfficeId.ToString());
        if (request.DepartmentId is not null)
            reurestRequest.Add(nameof(request.DepartmentId), request.DepartmentId.ToString());
        if (request.WareHouseId is not null)
            reurestRequest.Add(nameof(request.WareHouseId), request.WareHouseId.ToString());
        if (request.MaterialId is not null)
            reurestRequest.Add(nameof(request.MaterialId), request.MaterialId.ToString());
        // This property is lowercase, so nameof produces the key "name" exactly as written. It is
        // added as a string without conversion.
        if (request.name is not null)
            reurestRequest.Add(nameof(request.name), request.name);
        // From and UpTo are sent as their ToString text with no explicit format, so the remote
        // side receives whatever that conversion produces.
        if (request.From != null)
            reurestRequest.Add(nameof(request.From), request.From.ToString());
        if (request.UpTo != null)
            reurestRequest.Add(nameof(request.UpTo), request.UpTo.ToString());

        // Material/GetWarehouseMaterials is the same path that GetMaterialsPost posts to; here the
        // filters travel only in the query string.
        var response = await restClientProvider.GetAsync(UriBuilder("Material/GetWarehouseMaterials"),
            reurestRequest,
            GetHeaders(request));

        CheckResponseStatusCode(response);

        var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialsModel.Response>>>(response.Content).Data;
        return result;
    }

    /// <summary>
    /// Posts the whole request model as the body to the same materials path used by GetMaterials,
    /// instead of building query parameters. Null filters are therefore not dropped here but are
    /// left to the body serialization. The result is read in the same way.
    /// </summary>
    public async Task<List<AccountingGetMaterialsModel.Response>> GetMaterialsPost(
        AccountingGetMaterialsModel.Request request)
    {
        var restResponse = await restClientProvider.PostAsync(UriBuilder("Material/GetWarehouseMaterials"),
            request,
            GetHeaders(request));
        // Same status check as the other calls; the body is only deserialized after it returns.
        CheckResponseStatusCode(restResponse);

        var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialsModel.Response>>>(restResponse.Content).Data;
        return result;
    }

    #endregion

    #region WareHouseRotation

    /// <summary>
    /// امکان جستجوی گردش انبار بر اساس مشخصات را فراهم می کند
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task<List<AccountingGetWareHouseRotationsModel.Response>> GetWareHouseRotations(AccountingGetWareHouseRotationsModel.Request request)
    {
        // Uses the same filter pattern as the materials query, with OrderBy and OrderType added
        // for sorting.
        var reurestRequest = new NameValueCollection();
        if (request.ClinicId is not null)
            reurestRequest.Add(nameof(request.ClinicId), request.ClinicId.ToString());
        if (request.OfficeId is not null)
            reurestRequest.Add(nameof(request.OfficeId), request.OfficeId.ToString());
        if (request.DepartmentId is not null)
            reurestRequest.Add(nameof(request.DepartmentId), request.DepartmentId.ToString());
        if (request.WareHouseId is not null)
            reurestRequest.Add(nameof(request.WareHouseId), request.WareHouseId.ToString());
        // OrderBy and OrderType are passed through as their text values with no check on what they
        // hold.
        if (request.OrderBy is not null)
            reurestRequest.Add(nameof(request.OrderBy), request.OrderBy.ToString());
        if (request.OrderType is not null)
            reurestRequest.Add(nameof(request.OrderType), request.OrderType.ToString());
        if (request.UpTo is not null)
            reurestRequest.Add(nameof(request.UpTo), request.UpTo.ToString());
        if (request.From is not null)
            reurestRequest.Add(nameof(request.From), request.From.ToString());

        // A GET to WareHouseRotation/get; the result is unwrapped from Data like the other list
        // calls.
        var response =  await restClientProvider.GetAsync(UriBuilder("WareHouseRotation/get"),
            reurestRequest,
            GetHeaders(request));

        CheckResponseStatusCode(response);

        var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetWareHouseRotationsModel.Response>>>(response.Content).Data;
        return result;
    }

    #endregion

    #region WareHouseTransfer

    /// <summary>
    /// امکان جستجوی انتقال در انبار بر اساس مشخصات را فراهم می کند
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task<List<AccountingGetWareHouseTransfersModel.Response>> GetWareHouseTransfers(AccountingGetWareHouseTransfersModel.Request request)
    {
        // Builds the transfer search query. Unlike every other field, Id is added without a null
        // check, so the Id key is present on every call, even when all other filters are unset.
        var reurestRequest = new NameValueCollection();
            reurestRequest.Add(nameof(request.Id), request.Id.ToString());
        if (request.ClinicId is not null)
            reurestRequest.Add(nameof(request.ClinicId), request.ClinicId.ToString());
        if (request.OfficeId is not null)
            reurestRequest.Add(nameof(request.OfficeId), request.OfficeId.ToString());
        if (request.DepartmentId is not null)
            reurestRequest.Add(nameof(request.DepartmentId), request.DepartmentId.ToString());
        // Source and destination warehouses are separate optional filters, so a caller can narrow
        // the search by either end of a transfer, or by both.
        if (request.SourceWareHouseId is not null)
            reurestRequest.Add(nameof(request.SourceWareHouseId), request.SourceWareHouseId.ToString());
        if (request.DestinationWareHouseId is not null)
            reurestRequest.Add(nameof(request.DestinationWareHouseId), request.DestinationWareHouseId.ToString());
        if (request.TransfereeUserId is not null)
            reurestRequest.Add(nameof(request.TransfereeUserId), request.TransfereeUserId.ToString());
        if (request.DeliveryUserId is not null)
            reurestRequest.Add(nameof(request.DeliveryUserId), request.DeliveryUserId.ToString());
        if (request.Name is not null)
            reurestRequest.Add(nameof(request.Name), request.Name.ToString());
        if (request.OrderBy is not null)
            reurestRequest.Add(nameof(request.OrderBy), request.OrderBy.ToString());
        if (request.OrderType is not null)
            reurestRequest.Add(nameof(request.OrderType), request.OrderType.ToString());
        if (request.UpTo is not null)
            reurestRequest.Add(nameof(request.UpTo), request.UpTo.ToString());
        if (request.From is not null)
            reurestRequest.Add(nameof(request.From), request.From.ToString());
        // A GET to WareHouseTransfer/get carrying whichever of the filters above were set.
        var response =  await restClientProvider.GetAsync(UriBuilder("WareHouseTransfer/get"),
            reurestRequest,
            GetHeaders(request));

        CheckResponseStatusCode(response);

        var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetWareHouseTransfersModel.Response>>>(response.Content).Data;
        return result;
    }

    /// <summary>
    /// Loads one transfer by placing its id in the route, in the same way as GetWarehouseById.
    /// </summary>
    public async Task<AccountingGetWareHouseTransferByIdModel.Response> GetWareHouseTransferById(AccountingGetWareHouseTransferByIdModel.Request request)
    {
        var response = await restClientProvider.GetAsync(UriBuilder($"WareHouseTransfer/GetById/{request.Id}"),
            null,
            GetHeaders(request));

        CheckResponseStatusCode(response);

        // Returns the Data part of the wrapped single-transfer reply.
        var result =
            Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetWareHouseTransferByIdModel.Response>>(
                    response.Content)
                .Data;
        return result;
    }

    #endregion
}
