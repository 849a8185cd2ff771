/*
 * Read-only warehouse queries against the accounting API: warehouses by id, material select lists,
 * warehouse releases, rotations and transfers. Each method follows the same path. It checks its
 * argument with Ensure.ArgumentNotNull, builds or maps the accounting request, and awaits
 * SetAccessToken on that request. It then passes the same request object to the matching
 * _accountingApi call and returns its result unchanged. Only the release list adds data of its
 * own, copying office and clinic ids from _centerService onto the mapped request.
 */
using AutoMapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;
using VelraNo.Application.ExternalServices.AlbenorTab.DTOs.Common.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.Exceptions;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using VelraNo.Application.DTOs.Requests.WareHouseRotation;
using VelraNo.Application.DTOs.Responses.WareHouseRelease;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    /// <summary>
    /// Wraps the bare id in a request object so it can go through SetAccessToken like the other
    /// calls before reaching the API.
    /// </summary>
    public async Task<AccountingGetWareHouseByIdModel.Response> GetWareHousesByIdAsync(int id)
    {
        var centerId = _centerService.GetCenterId();
        AccountingGetWareHouseByIdModel.Request request = new() { Id = id };
        Ensure.ArgumentNotNull(request, nameof(request));
        await SetAccessToken(request);
        return await _accountingApi.GetWareHousesByIdAsync(request);
    }

    #region Materials

    /// <summary>
    /// The caller builds the whole request; it is forwarded as given, with no office or clinic ids
    /// added here.
    /// </summary>
    public async Task<List<AccountingGetMaterialsModel.Response>> GetWareHousesMaterialsSelectList(AccountingGetMaterialsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        await SetAccessToken(request);
        return await _accountingApi.GetWareHouseMaterialsSelectList(request);
    }

    #endregion


    #region WareHouseReleases

    public async Task<List<AccountingGetWareHouseReleasesModel.Response>> GetWareHouseReleasesAsync(
        GetWareHouseReleaseParams model)
    {
        Ensure.ArgumentNotNull(model, nameof(model));

        // Office and clinic come from the current center, not from the caller's params. They are
        // assigned after mapping, so they replace anything the mapper put on those two properties.
        var centerId = _centerService.GetCenterId();
        var request = _mapper.Map<AccountingGetWareHouseReleasesModel.Request>(model);
        request.OfficeId = centerId.OfficeId;
        request.ClinicId = centerId.ClinicId;

        // The request is finished before SetAccessToken is awaited, so the object handed to the
        // API already carries the center ids.
        await SetAccessToken(request);
        return await _accountingApi.GetWareHouseReleasesAsync(request);
    }

    public async Task<AccountingGetWareHouseReleaseByIdModel.Response> GetWareHouseReleaseByIdAsync(AccountingGetWareHouseReleaseByIdModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);
        return await _accountingApi.GetWareHouseReleaseByIdAsync(request);
    }

    /// <summary>
    /// Convenience overload that wraps the id in a request and delegates to the request overload,
    /// which does the null check and the token step.
    /// </summary>
    public async Task<AccountingGetWareHouseReleaseByIdModel.Response> GetWareHouseReleaseByIdAsync(int id)
    {
        AccountingGetWareHouseReleaseByIdModel.Request request = new() { Id = id };
        return await GetWareHouseReleaseByIdAsync(request);
    }

    #endregion


    #region Warehouse Rotation
    public async Task<List<AccountingGetWareHouseRotationsModel.Response>> GetWareHouseRotationsAsync(
        GetWarehouseRotationParams model)
    {
        Ensure.ArgumentNotNull(model, nameof(model));

        // Unlike the release list, the mapped rotation request gets no office or clinic ids from
        // _centerService and carries only what the mapping copies from the params.
        var request = _mapper.Map<AccountingGetWareHouseRotationsModel.Request>(model);
        await SetAccessToken(request);
        return await _accountingApi.GetWareHouseRotationsAsync(request);
    }

    public async Task<AccountingGetWareHouseRotationByIdModel.Response> GetWarehouseRotationByIdAsync(AccountingGetWareHouseRotationByIdModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);
        return await _accountingApi.GetWareHouseRotationByIdAsync(request);
    }
    #endregion

    #region Warehouse Transfer

    /// <summary>
    /// Same check, token and forward sequence as the other by-id reads, with the caller supplying
    /// the id inside the request.
    /// </summary>
    public async Task<AccountingGetWareHouseTransferByIdModel.Response> GetWarehouseTransferByIdAsync(AccountingGetWareHouseTransferByIdModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);
        return await _accountingApi.GetWareHouseTransfersByIdAsync(request);
    }

    #endregion
}
