/*
 * Reads material insurance amounts, material groups and material custom codes from the Albenor
 * accounting HTTP service. Every method follows the same order: build or receive a request, check
 * it with Ensure.ArgumentNotNull, await SetAccessToken on it, then pass it to the matching
 * accountingHttpService call. The result, which may be null, is returned unchanged. Only the HTTP
 * service, the core service and the mapper are used here; the unit of work is injected but not
 * used in this part of the class.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.MaterialGroup;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Requests.MaterialCustomCode;
using VelraNo.Application.ExternalServices.AlbenorAccounting.Contract;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.ActivationCode;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Bills;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialCustomCodes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WorkFlows;
using VelraNo.Application.Helpers;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService(
    IAlbenorAccountingHttpService accountingHttpService,
    IVelraNoUnitOfWork unitOfWork,
    IAlbenorAccountingKernelCoreService accountingCoreService,
    IMapper mapper
)
    : IAlbenorAccountingService, IScopedDependency
{
    /// <summary>
    /// Entry point for callers that hold an application-level DTO rather than the accounting
    /// service's own request type.
    /// </summary>
    public async Task<List<AccountingGetMaterialInsuranceAmountsModel.Response>?> GetMaterialInsuranceAmounts(
        GetMaterialInsuranceAmountDto model)
    {
        // AutoMapper turns the DTO into the external request shape. The null check that follows
        // covers a null mapping result before any token or HTTP work happens.
        var request = mapper.Map<AccountingGetMaterialInsuranceAmountsModel.Request>(model);
        Ensure.ArgumentNotNull(request, nameof(request));

        // This must run before the HTTP call, because it works on the same request object that is
        // then sent.
        await SetAccessToken(request);

        var response = await accountingHttpService.GetMaterialInsuranceAmountsAsync(request);

        return response;
    }

    /// <summary>
    /// Overload for callers that already have the external request. It skips the mapping step but
    /// keeps the same check, token and call order.
    /// </summary>
    public async Task<List<AccountingGetMaterialInsuranceAmountsModel.Response>?> GetMaterialInsuranceAmounts(
        AccountingGetMaterialInsuranceAmountsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        var response = await accountingHttpService.GetMaterialInsuranceAmountsAsync(request);

        return response;
    }

    /// <summary>
    /// Builds the request from the id alone, so no other request fields are set before the token
    /// step.
    /// </summary>
    public async Task<AccountingGetMaterialInsuranceAmountByIdModel.Response?> GetMaterialInsuranceAmountById(int id)
    {
        var accountingCenter = accountingCoreService.GetCenterId();
        // The request carries only Id. For example, id 7 produces a request with Id = 7 that is
        // sent to GetMaterialInsuranceAmountByIdAsync.
        var request = new AccountingGetMaterialInsuranceAmountByIdModel.Request
        {
            Id = id
        };

        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        var response = await accountingHttpService.GetMaterialInsuranceAmountByIdAsync(request);

        return response;
    }

    /// <summary>
    /// Mirrors GetMaterialInsuranceAmountById, but builds a material group request and calls
    /// GetMaterialGroupByIdAsync.
    /// </summary>
    public async Task<AccountingGetMaterialGroupByIdModel.Response?> GetMaterialGroupById(int id)
    {
        var accountingCenter = accountingCoreService.GetCenterId();
        var request = new AccountingGetMaterialGroupByIdModel.Request
        {
            Id = id
        };

        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        var response = await accountingHttpService.GetMaterialGroupByIdAsync(request);

        return response;
    }

    /// <summary>
    /// The caller supplies the complete request; this method only checks it, sets the token and
    /// forwards it.
    /// </summary>
    public async Task<List<AccountingGetMaterialGroupsModel.Response>?> GetMaterialGroups(
        AccountingGetMaterialGroupsModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        var response = await accountingHttpService.GetMaterialGroupsAsync(request);

        return response;
    }

    /// <summary>
    /// Returns the list of custom codes as the HTTP service gives it, so a null result reaches the
    /// caller as null.
    /// </summary>
    public async Task<List<AccountingGetMaterialCustomCodesModel.Response>?> GetMaterialCustomCodes(
        AccountingGetMaterialCustomCodesModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        var response = await accountingHttpService.GetMaterialCustomCodesAsync(request);

        return response;
    }

    /// <summary>
    /// Unlike the other by-id lookups, this takes a full request object instead of an int id, so
    /// the caller fills in the id.
    /// </summary>
    public async Task<AccountingGetMaterialCustomCodeModel.Response?> GetMaterialCustomCodesById(AccountingGetMaterialCustomCodeModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        var response = await accountingHttpService.GetMaterialCustomCodesByIdAsync(request);

        return response;
    }
}
