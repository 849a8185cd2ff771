/*
 * Adds an order-limit update to the Albenor accounting service: it maps the center order-limit
 * request to the external request model, attaches an access token and forwards the request to the
 * material service.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.ExternalServices.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Accounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Infrastructure.Services.AlbenorAccounting.ExternalServices;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials.AccountingUpdateOrderModel.Material;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService
{
    public async Task<List<AccountingUpdateOrderLimitModel.Response>> UpdateOrderLimit(UpdateCenterOrderLimit model)
    {
        var updateOrderLimitModel = _mapper.Map<AccountingUpdateOrderLimitModel.Request>(model);
        // The token is set on the mapped request before it is sent, so the material service
        // receives a request that already carries it.
        await SetAccessToken(updateOrderLimitModel);
        return await _materialService.UpdateOrderLimit(updateOrderLimitModel);
    }
}
