/*
 * Forwards warehouse, warehouse-transfer, material, widely-used-object and installment-payment
 * requests to the accounting REST client. Each method follows the same path: build or receive a
 * request DTO, fill any context fields, attach an access token through SetAccessToken, then return
 * the REST client's result unchanged. Requests are built by the AutoMapper mapper, by hand, or
 * passed in directly.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.WareHouse;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    public async Task<List<AccountingGetWareHouseTransfersModel.Response>> GetWareHouseTransfersAsync(
        GetWareHouseTransferParams model)
    {
        Ensure.ArgumentNotNull(model, nameof(model));

        var center = centralManagementSyncService.GetCenterId();
        var request = mapper.Map<AccountingGetWareHouseTransfersModel.Request>(model);

        // The office and clinic come from the current center, replacing whatever the mapper
        // produced. Callers cannot search another center's transfers.
        request.OfficeId = center.OfficeId;
        request.ClinicId = center.ClinicId;
        // Runs after the center ids are set, so the request is complete before the token is
        // attached.
        await SetAccessToken(request);

        return await accountingRestService.GetWareHouseTransfersAsync(request);
    }

    public async Task<AccountingGetWareHouseTransferByIdModel.Response> GetWareHouseTransferByIdAsync(int id)
    {
        // Wraps the bare id in a request object and delegates to the overload that takes that
        // request.
        return await GetWareHouseTransferByIdAsync(new AccountingGetWareHouseTransferByIdModel.Request { Id = id });
    }

    public async Task<PagedList<AccountingGetWareHousesModel.Response>> GetWareHousesAsync(GetWareHouseParams model)
    {
        Ensure.ArgumentNotNull(model, nameof(model));
        // At least one of the clinic, office or department ids is required. For example, Name "A"
        // with all three ids null throws, because Name alone does not count.
        if (model.ClinicId == null && model.OfficeId == null && model.DepartmentId == null)
            throw new BadRequestException("ارسال حداقل یک پارامتر الزامی می باشد");

        // Only these four fields are copied. No center ids are added here, unlike the transfer
        // search.
        var request = new AccountingGetWareHousesModel.Request()
        {
            Name = model.Name,
            DepartmentId = model.DepartmentId
            , OfficeId = model.OfficeId
            , ClinicId = model.ClinicId
        };

        await SetAccessToken(request);

        return await accountingRestService.GetWareHousesAsync(request);
    }

    public async Task<List<AccountingGetMaterialsModel.Response>> GetWarehouseMaterialsAsync(
        AccountingGetMaterialsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        return await accountingRestService.GetWarehouseMaterialsAsync(request);
    }

    public async Task<List<AccountingGetMaterialsModel.Response>>
        GetWarehouseMaterialsAsync(GetWareHouseMaterialsParams model)
    {
        var request = mapper.Map<AccountingGetMaterialsModel.Request>(model);
        // This checks the mapped request, not the incoming model.
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        return await accountingRestService.GetWarehouseMaterialsAsync(request);
    }

    public async Task<List<AccountingGetWidelyUsedAccountingObjectsModel.Response>> GetWidelyUsedAccountingObjectsAsync(
        AccountingGetWidelyUsedAccountingObjectsModel.Request request)
    {
        await SetAccessToken(request);
        return await accountingRestService.GetWidelyUsedAccountingObjectsAsync(request);
    }

    public async Task<AccountingPayInstallmentModel.Response> AccountingPayInstallmentAsync(
        AccountingPayInstallmentModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        await SetAccessToken(request);
        // Set after the token, so it overwrites any CreatorId the caller supplied with the current
        // user's id as a string.
        request.CreatorId = currentUserService.CurrentUserId().ToString();
        return await accountingRestService.PayInstallmentAsync(request);
    }
}
