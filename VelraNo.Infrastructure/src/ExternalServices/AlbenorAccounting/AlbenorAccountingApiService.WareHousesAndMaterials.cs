/*
 * Wraps the accounting service's HTTP routes for warehouses, stock inquiries, warehouse transfers,
 * rotations and releases, materials and material unit types as typed async calls. Nearly every
 * method follows the same path: it rejects a null request, builds the route with UriBuilder, sends
 * the request as the body or puts its Id in the path, adds headers that GetHeaders builds from
 * that same request, checks the reply with CheckResponseStatusCode and, if a value is returned,
 * deserializes the reply and hands back only the envelope's Data. List reads are POSTs to a
 * ".../list" route with the filter in the body, while single reads are GETs by id. This part of
 * the class keeps no fields of its own, so its calls need no set order.
 */
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
{
    #region WareHouse
    /// <summary>
    /// Creates a warehouse by POSTing the whole request as the body. The returned model holds only
    /// what the service sends back in the envelope's Data, not the values that were posted.
    /// </summary>
    public async Task<AccountingAddWareHouseModel.Response> AddWareHouseAsync(
        AccountingAddWareHouseModel.Request request)
    {
        // The guard comes first, so a null request fails with an argument error before UriBuilder,
        // GetHeaders or the HTTP call read it.
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync(url: UriBuilder("WareHouse"),
            model: request, headers: GetHeaders(request));

        // The status check runs before the content is read, so the body is parsed only after
        // CheckResponseStatusCode has returned.
        CheckResponseStatusCode(restResponse);

        // The service wraps each payload in BaseAlbenorAccountingResponseDto, and only its Data
        // is handed back. The null-forgiving operator on Content only silences the nullable
        // warning and does not add a check.
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddWareHouseModel.Response>>(restResponse.Content!).Data;
    }

    /// <summary>
    /// Sends the full model as the body and its Id in the path, so both must refer to the same
    /// warehouse. The reply body is never read, and success rests on the status check alone.
    /// </summary>
    public async Task UpdateWareHouseAsync(AccountingUpdateWareHouseModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PutAsync(UriBuilder($"WareHouse/{request.Id}"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// A delete sends no body. The Id in the path is the only thing that picks the record, and
    /// headers still come from the request.
    /// </summary>
    public async Task DeleteWareHouseAsync(AccountingDeleteWareHouseModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.DeleteAsync(UriBuilder($"WareHouse/{request.Id}"),
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Reads one warehouse with a GET to WareHouse/{Id} and returns the envelope's Data.
    /// </summary>
    public async Task<AccountingGetWareHouseByIdModel.Response> GetWareHousesByIdAsync(
        AccountingGetWareHouseByIdModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.GetAsync(UriBuilder($"WareHouse/{request.Id}"),
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetWareHouseByIdModel.Response>>(
                restResponse.Content!).Data;
    }

    /// <summary>
    /// Filtering is done by the service, because the request is POSTed as the body to the list
    /// route. Data is read as a PagedList, so paging comes from the reply; the transfer, rotation,
    /// release and material lists in this class use a plain List instead.
    /// </summary>
    public async Task<PagedList<AccountingGetWareHousesModel.Response>> GetWareHousesAsync(
        AccountingGetWareHousesModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync<AccountingGetWareHousesModel.Request>(
            url: UriBuilder("WareHouse/list"),
            request,
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<PagedList<AccountingGetWareHousesModel.Response>>>(
                restResponse.Content!).Data;
    }

    /// <summary>
    /// Asks for the stock of one material in one warehouse. This method has no ArgumentNotNull
    /// guard, so the request must not be null: reading WareHouseId on a null request throws
    /// NullReferenceException before any call is made.
    /// </summary>
    public async Task<decimal> GetWareHouseInventoryByWareHouse(AccountingGetWareHouseInventoryByWareHouseModel.Request request)
    {
        // Both ids go in the query string as their ToString text, and both are always sent, even
        // at their default values. The keys must match the parameter names the service reads.
        var queryParams = new NameValueCollection
        {
            { "WareHouseId", request.WareHouseId.ToString() },
            { "MaterialId", request.MaterialId.ToString() }
        };
        // This GET has no id in the path; the query collection alone decides which stock figure is
        // returned.
        var restResponse = await _httpService.GetAsync(UriBuilder($"WareHouse/InventoryInquiryByWareHouse"), headers: GetHeaders(request), query: queryParams);
        CheckResponseStatusCode(restResponse);
        // The envelope is typed with a non-nullable decimal, so callers always get a number, never
        // null.
        var response = Deserialize<BaseAlbenorAccountingResponseDto<decimal>>(restResponse.Content!);
        return response.Data;
    }

    /// <summary>
    /// Same pattern as the warehouse inquiry, but keyed by DepartmentId and MaterialId, with the
    /// same need for a non-null request.
    /// </summary>
    public async Task<decimal> InventoryInquiryByDepartment(AccountingGetWareHouseInventoryByDepartmentModel.Request request)
    {
        var queryParams = new NameValueCollection
        {
            { "DepartmentId", request.DepartmentId.ToString() },
            { "MaterialId", request.MaterialId.ToString() }
        };
        // Route and query are built the same way as the warehouse inquiry, and only the first key
        // differs.
        var restResponse = await _httpService.GetAsync(UriBuilder($"WareHouse/InventoryInquiryByDepartment"), headers: GetHeaders(request), query: queryParams);
        CheckResponseStatusCode(restResponse);
        var response = Deserialize<BaseAlbenorAccountingResponseDto<decimal>>(restResponse.Content!);
        return response.Data;
    }

    /// <summary>
    /// Unlike the other two inquiries, this one POSTs the whole request as the body instead of
    /// building a query string. There is no null guard here either, so the caller must pass a
    /// non-null request.
    /// </summary>
    public async Task<decimal> InventoryInquiryByCenter(AccountingGetWareHouseInventoryByCenterModel.Request request)
    {
        var restResponse = await _httpService.PostAsync(UriBuilder($"WareHouse/InventoryInquiryByCenter"), model: request, headers: GetHeaders(request));
        CheckResponseStatusCode(restResponse);
        var response = Deserialize<BaseAlbenorAccountingResponseDto<decimal>>(restResponse.Content!);
        return response.Data;
    }
    #endregion

    #region Material
    /// <summary>
    /// Lists warehouse materials but reads the reply through
    /// AccountingGetMaterialsModel.MainResponse, not the generic envelope. Its Data must therefore
    /// match that type's shape.
    /// </summary>
    public async Task<List<AccountingGetMaterialsModel.Response>> GetWarehouseMaterialsAsync(AccountingGetMaterialsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync<AccountingGetMaterialsModel.Request>(
            url: UriBuilder("WarehouseMaterial/list"), model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return Deserialize<AccountingGetMaterialsModel.MainResponse>(restResponse.Content!).Data;
    }

    /// <summary>
    /// Creates a warehouse transfer: POST the body, check the status, then unwrap Data. The return
    /// type is written out in full, and it is the same type named in the Deserialize call.
    /// </summary>
    public async Task<VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers.AccountingAddWareHouseTransferModel.Response> AddWareHouseTransferAsync(AccountingAddWareHouseTransferModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync(url: UriBuilder("WareHouseTransfer"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return Deserialize<BaseAlbenorAccountingResponseDto<VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers.AccountingAddWareHouseTransferModel.Response>>(restResponse.Content!).Data;
    }

    /// <summary>
    /// Updates a transfer with PUT to WareHouseTransfer/{Id}, using the request as the body. As
    /// with the other updates, the reply body is ignored.
    /// </summary>
    public async Task UpdateWareHouseTransferAsync(AccountingUpdateWareHouseTransferModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PutAsync(UriBuilder($"WareHouseTransfer/{request.Id}"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Deletes a transfer by the Id in the path, with no body.
    /// </summary>
    public async Task DeleteWareHouseTransferAsync(AccountingDeleteWareHouseTransferModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.DeleteAsync(UriBuilder($"WareHouseTransfer/{request.Id}"),
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Reads one transfer by Id with a GET and returns the envelope's Data.
    /// </summary>
    public async Task<AccountingGetWareHouseTransferByIdModel.Response> GetWareHouseTransfersByIdAsync(
        AccountingGetWareHouseTransferByIdModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.GetAsync(UriBuilder($"WareHouseTransfer/{request.Id}"),
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetWareHouseTransferByIdModel.Response>>(
                restResponse.Content!).Data;
    }

    /// <summary>
    /// Lists transfers by POSTing the filter. Data is read as a plain List, so no paging wrapper is
    /// returned, unlike GetWareHousesAsync.
    /// </summary>
    public async Task<List<AccountingGetWareHouseTransfersModel.Response>> GetWareHouseTransfersAsync(
        AccountingGetWareHouseTransfersModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync<AccountingGetWareHouseTransfersModel.Request>(
            url: UriBuilder("WareHouseTransfer/list"),
            request,
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetWareHouseTransfersModel.Response>>>(
                restResponse.Content!).Data;
    }

    /// <summary>
    /// Creates a warehouse rotation in the same POST, check, unwrap order used for the other create
    /// calls.
    /// </summary>
    public async Task<AccountingAddWareHouseRotationModel.Response> AddWareHouseRotationAsync(AccountingAddWareHouseRotationModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync(url: UriBuilder("WareHouseRotation"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddWareHouseRotationModel.Response>>(
            restResponse.Content!).Data;
    }

    /// <summary>
    /// Updates a rotation by PUT to WareHouseRotation/{Id}. Only the status is checked, and the
    /// body of the reply is not read.
    /// </summary>
    public async Task UpdateWareHouseRotationAsync(AccountingUpdateWareHouseRotationModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PutAsync(UriBuilder($"WareHouseRotation/{request.Id}"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Deletes a rotation by the Id in the path, with no body.
    /// </summary>
    public async Task DeleteWareHouseRotationAsync(AccountingDeleteWareHouseRotationModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.DeleteAsync(UriBuilder($"WareHouseRotation/{request.Id}"),
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Reads one rotation by Id with a GET and returns the envelope's Data.
    /// </summary>
    public async Task<AccountingGetWareHouseRotationByIdModel.Response> GetWareHouseRotationByIdAsync(
        AccountingGetWareHouseRotationByIdModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.GetAsync(UriBuilder($"WareHouseRotation/{request.Id}"),
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetWareHouseRotationByIdModel.Response>>(
                restResponse.Content!).Data;
    }

    /// <summary>
    /// Lists rotations by POSTing the filter to WareHouseRotation/list, and Data is read as a plain
    /// List.
    /// </summary>
    public async Task<List<AccountingGetWareHouseRotationsModel.Response>> GetWareHouseRotationsAsync(
        AccountingGetWareHouseRotationsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync<AccountingGetWareHouseRotationsModel.Request>(
            url: UriBuilder("WareHouseRotation/list"),
            request,
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetWareHouseRotationsModel.Response>>>(
                restResponse.Content!).Data;
    }

    /// <summary>
    /// Creates a warehouse release: POST the body, check the status, unwrap Data.
    /// </summary>
    public async Task<AccountingAddWareHouseReleaseModel.Response> AddWareHouseReleaseAsync(AccountingAddWareHouseReleaseModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync(url: UriBuilder("WareHouseRelease"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddWareHouseReleaseModel.Response>>((restResponse.Content!)).Data;
    }

    /// <summary>
    /// Updates a release by PUT to WareHouseRelease/{Id}, and the reply body is ignored.
    /// </summary>
    public async Task UpdateWareHouseReleaseAsync(AccountingUpdateWareHouseReleaseModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PutAsync(UriBuilder($"WareHouseRelease/{request.Id}"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Deletes a release by the Id in the path, with no body.
    /// </summary>
    public async Task DeleteWareHouseReleaseAsync(AccountingDeleteWareHouseReleaseModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.DeleteAsync(UriBuilder($"WareHouseRelease/{request.Id}"),
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Lists releases by POSTing the filter, and Data is read as a plain List.
    /// </summary>
    public async Task<List<AccountingGetWareHouseReleasesModel.Response>> GetWareHouseReleasesAsync(
        AccountingGetWareHouseReleasesModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync<AccountingGetWareHouseReleasesModel.Request>(
            url: UriBuilder("WareHouseRelease/list"),
            request,
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetWareHouseReleasesModel.Response>>>(
                restResponse.Content!).Data;
    }

    /// <summary>
    /// Reads one release by Id with a GET to WareHouseRelease/{Id}.
    /// </summary>
    public async Task<AccountingGetWareHouseReleaseByIdModel.Response> GetWareHouseReleaseByIdAsync(
        AccountingGetWareHouseReleaseByIdModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.GetAsync(UriBuilder($"WareHouseRelease/{request.Id}"),
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetWareHouseReleaseByIdModel.Response>>(
                restResponse.Content!).Data;
    }
    #endregion

    #region Material
    /// <summary>
    /// Creates a material by POSTing the request to the Material route and returns the envelope's
    /// Data.
    /// </summary>
    public async Task<AccountingAddMaterialModel.Response> AddMaterialAsync(AccountingAddMaterialModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync(url: UriBuilder("Material"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddMaterialModel.Response>>((restResponse.Content!)).Data;
    }

    /// <summary>
    /// Updates a material by PUT to Material/{Id}, using the request as the body, with only the
    /// status checked.
    /// </summary>
    public async Task UpdateMaterialAsync(AccountingUpdateMaterialModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PutAsync(UriBuilder($"Material/{request.Id}"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Deletes a material by the Id in the path, with no body.
    /// </summary>
    public async Task DeleteMaterialAsync(AccountingDeleteMaterialModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.DeleteAsync(UriBuilder($"Material/{request.Id}"),
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Lists materials from the Material/list route and reads Data through the generic envelope as
    /// a plain List. The materials reads further down use MainResponse instead.
    /// </summary>
    public async Task<List<AccountingGetMaterialsModel.Response>> GetMaterialsAsync(AccountingGetMaterialsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync<AccountingGetMaterialsModel.Request>(
            url: UriBuilder("Material/list"),
            request,
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialsModel.Response>>>(
                restResponse.Content!).Data;
    }

    /// <summary>
    /// Posts to the same WarehouseMaterial/list route as GetWarehouseMaterialsAsync, but reads the
    /// reply through BaseAlbenorAccountingResponseDto of a list rather than MainResponse. The two
    /// envelope types must both match the reply's shape for Data to fill.
    /// </summary>
    public async Task<List<AccountingGetMaterialsModel.Response>> GetWarehouseMaterials(AccountingGetMaterialsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var restResponse = await _httpService.PostAsync<AccountingGetMaterialsModel.Request>(
            url: UriBuilder("WarehouseMaterial/list"),
            request,
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialsModel.Response>>>(restResponse.Content!).Data;
    }

    /// <summary>
    /// Lists a department's materials from Department/Material/List. Like
    /// GetWarehouseMaterialsAsync, it reads the reply through MainResponse rather than the generic
    /// envelope.
    /// </summary>
    public async Task<List<AccountingGetMaterialsModel.Response>> GetDepartmentMaterialsAsync(AccountingGetMaterialsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync<AccountingGetMaterialsModel.Request>(UriBuilder($"Department/Material/List"), request, headers: GetHeaders(request));
        CheckResponseStatusCode(restResponse);

        return Deserialize<AccountingGetMaterialsModel.MainResponse>(restResponse.Content!).Data;
    }

    /// <summary>
    /// Matches GetWarehouseMaterialsAsync in request type, envelope and result, but the route is
    /// written "WarehouseMaterial/List" with a capital L. Whether both spellings reach the same
    /// endpoint depends on how the service matches routes.
    /// </summary>
    public async Task<List<AccountingGetMaterialsModel.Response>> GetWareHouseMaterialsSelectList(AccountingGetMaterialsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync<AccountingGetMaterialsModel.Request>(UriBuilder($"WarehouseMaterial/List"), request, headers: GetHeaders(request));
        CheckResponseStatusCode(restResponse);

        return Deserialize<AccountingGetMaterialsModel.MainResponse>(restResponse.Content!).Data;
    }
    /// <summary>
    /// Reads one material by Id with a GET to Material/{Id} and returns the envelope's Data.
    /// </summary>
    public async Task<AccountingGetMaterialByIdModel.Response> GetMaterialByIdAsync(
        AccountingGetMaterialByIdModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.GetAsync(UriBuilder($"Material/{request.Id}"),
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetMaterialByIdModel.Response>>(
                restResponse.Content!).Data;
    }

    /// <summary>
    /// Sets a material's order limit. The path uses MaterialId, not Id. Unlike the other PUT calls
    /// in this class, this one reads the reply body and returns its Data as a list.
    /// </summary>
    public async Task<List<AccountingUpdateOrderLimitModel.Response>> UpdateOrderLimit(
        AccountingUpdateOrderLimitModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The whole request goes in the body as well, so the MaterialId in the path and the one in
        // the body should agree.
        var restResponse = await _httpService.PutAsync(UriBuilder($"MaterialSetting/OrderLimit/{request.MaterialId}"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingUpdateOrderLimitModel.Response>>>(
                restResponse.Content!).Data;
    }
    #endregion

    #region MaterialUnitType

    /// <summary>
    /// Creates a material unit type: POST the body, check the status, unwrap Data.
    /// </summary>
    public async Task<AccountingAddMaterialUnitTypeModel.Response> AddMaterialUnitTypeAsync(
        AccountingAddMaterialUnitTypeModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync(url: UriBuilder("MaterialUnitType"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddMaterialUnitTypeModel.Response>>((restResponse.Content!)).Data;
    }

    /// <summary>
    /// Updates a unit type by PUT to MaterialUnitType/{Id}. Only the status is checked.
    /// </summary>
    public async Task UpdateMaterialUnitTypeAsync(AccountingUpdateMaterialUnitTypeModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PutAsync(UriBuilder($"MaterialUnitType/{request.Id}"),
            model: request, headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Toggles a unit type with a PUT to MaterialUnitType/Toggle/{Id}, sending the request as the
    /// body. There is no ArgumentNotNull guard, so the request must not be null; request.Id is read
    /// while the route is built, and a null request throws NullReferenceException there.
    /// </summary>
    public async Task ToggleMaterialUnitTypeAsync(AccountingToggleMaterialUnitTypeModel.Request request)
    {
        var restResponse = await _httpService.PutAsync(UriBuilder($"MaterialUnitType/Toggle/{request.Id}"), model: request, headers: GetHeaders(request));
        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Deletes a unit type by the Id in the path, with no body.
    /// </summary>
    public async Task DeleteMaterialUnitTypeAsync(AccountingDeleteMaterialUnitTypeModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.DeleteAsync(UriBuilder($"MaterialUnitType/{request.Id}"),
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);
    }

    /// <summary>
    /// Lists unit types by POSTing the filter to MaterialUnitType/list, and Data is read as a plain
    /// List.
    /// </summary>
    public async Task<List<AccountingGetMaterialUnitTypesModel.Response>> GetMaterialUnitTypesAsync(AccountingGetMaterialUnitTypesModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var restResponse = await _httpService.PostAsync<AccountingGetMaterialUnitTypesModel.Request>(
            url: UriBuilder("MaterialUnitType/list"),
            request,
            headers: GetHeaders(request));

        CheckResponseStatusCode(restResponse);

        return
            Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialUnitTypesModel.Response>>>(
                restResponse.Content!).Data;
    }
    #endregion
}
