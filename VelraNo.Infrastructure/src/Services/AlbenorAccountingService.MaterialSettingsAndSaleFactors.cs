/*
 * Wraps the accounting client _accountingApi for material unit types, material groups, custom
 * codes, insurance amounts and sale factors. Write operations first get a request, either by
 * mapping a DTO with _mapper or by building one by hand. They then await SetAccessToken on that
 * request before passing it to _accountingApi, so the token is on the request when the call goes
 * out. Sale factor listing takes the clinic and office from _centerService. The Excel export
 * reuses that listing and hands the rows to _documentService. The three sales overviews map the
 * accounting result back into application response types with _mapper.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.MaterialCustomCode;
using VelraNo.Application.DTOs.Requests.MaterialGroup;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialCustomCodes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    #region MaterialUnitType

    /// <summary>
    /// Read operations in this class go straight to _accountingApi without SetAccessToken. Any token they need
    /// has to come from the request the caller supplies.
    /// </summary>
    public async Task<AccountingGetMaterialUnitTypeModel.Response> GetMaterialUnitTypeByIdAsync(AccountingGetMaterialUnitTypeModel.Request request)
    {
        return await _accountingApi.GetMaterialUnitTypeByIdAsync(request);
    }

    /// <summary>
    /// Takes the caller's request as is; SetAccessToken runs on it and the same object is then sent
    /// to _accountingApi.
    /// </summary>
    public async Task DeleteMaterialUnitTypeAsync(AccountingDeleteMaterialUnitTypeModel.Request request)
    {
        await SetAccessToken(request);

        await _accountingApi.DeleteMaterialUnitTypeAsync(request);
    }

    #endregion

    #region MaterialGroup

    /// <summary>
    /// The DTO is mapped first so that SetAccessToken works on the accounting request type rather
    /// than on the application DTO.
    /// </summary>
    public async Task<AccountingAddMaterialGroupModel.Response> AddMaterialGroupAsync(AddMaterialGroupDto model)
    {
        var request = _mapper.Map<AccountingAddMaterialGroupModel.Request>(model);
        // Awaited before the call below, so the remote add is never sent ahead of the token step.
        await SetAccessToken(request);

        return await _accountingApi.AddMaterialGroupAsync(request);
    }

    public async Task UpdateMaterialGroupAsync(EditMaterialGroupDto model)
    {
        // The request is built here with only Id and Title, not mapped with _mapper. Any other field
        // on EditMaterialGroupDto is not sent.
        var request = new Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups.AccountingUpdateMaterialGroupModel.Request
        {
            Id = model.Id,
            Title = model.Title,
        };

        // The hand-built request goes through the same token step as the mapped ones.
        await SetAccessToken(request);

        await _accountingApi.UpdateMaterialGroupAsync(request);
    }

    /// <summary>
    /// The caller's request is forwarded unchanged and the list from _accountingApi is returned as
    /// it comes back.
    /// </summary>
    public async Task<List<AccountingGetMaterialGroupsModel.Response>> GetMaterialGroupsAsync(AccountingGetMaterialGroupsModel.Request request)
    {
        return await _accountingApi.GetMaterialGroupsAsync(request);
    }

    public async Task<AccountingGetMaterialGroupByIdModel.Response> GetMaterialGroupByIdAsync(int id)
    {
        // The target-typed new builds the by-id request from the id alone; no other field on it is
        // set here.
        return await _accountingApi.GetMaterialGroupByIdAsync(new() { Id = id });
    }

    public async Task DeleteMaterialGroupAsync(AccountingDeleteMaterialGroupModel.Request request)
    {
        await SetAccessToken(request);

        await _accountingApi.DeleteMaterialGroupAsync(request);
    }

    #endregion

    #region MaterialCustomCode

    /// <summary>
    /// Follows the add pattern of this class: map the DTO, attach the token, then return the
    /// accounting response.
    /// </summary>
    public async Task<AccountingAddMaterialCustomCodeModel.Response> AddMaterialCustomCodeAsync(AddMaterialCustomCodeDto model)
    {
        var request = _mapper.Map<AccountingAddMaterialCustomCodeModel.Request>(model);
        await SetAccessToken(request);

        return await _accountingApi.AddMaterialCustomCodeAsync(request);
    }

    /// <summary>
    /// This overload is for callers that already hold an accounting request; nothing on it is
    /// changed except by SetAccessToken.
    /// </summary>
    public async Task UpdateMaterialCustomCodeAsync(AccountingUpdateMaterialCustomCodeModel.Request request)
    {
        await SetAccessToken(request);

        await _accountingApi.UpdateMaterialCustomCodeAsync(request);
    }

    /// <summary>
    /// This overload maps the application DTO into the same request type as the overload above,
    /// then takes the same token-then-call path.
    /// </summary>
    public async Task UpdateMaterialCustomCodeAsync(UpdateMaterialCustomCodeDto model)
    {
        var request = _mapper.Map<AccountingUpdateMaterialCustomCodeModel.Request>(model);
        await SetAccessToken(request);

        await _accountingApi.UpdateMaterialCustomCodeAsync(request);
    }

    public async Task<List<AccountingGetMaterialCustomCodesModel.Response>> GetMaterialCustomCodesAsync(AccountingGetMaterialCustomCodesModel.Request request)
    {
        return await _accountingApi.GetMaterialCustomCodesAsync(request);
    }

    public async Task DeleteMaterialCustomCodeAsync(AccountingDeleteMaterialCustomCodeModel.Request request)
    {
        await SetAccessToken(request);

        await _accountingApi.DeleteMaterialCustomCodeAsync(request);
    }

    /// <summary>
    /// Fetches a single custom code by forwarding the caller's request as is, with no token step
    /// here.
    /// </summary>
    public async Task<AccountingGetMaterialCustomCodeModel.Response> GetMaterialCustomCodesByIdAsync(AccountingGetMaterialCustomCodeModel.Request request)
    {
        return await _accountingApi.GetMaterialCustomCodesByIdAsync(request);
    }

    #endregion

    #region MaterialInsuranceAmount

    /// <summary>
    /// The DTO is mapped into the add request and the token is attached before the request is sent.
    /// </summary>
    public async Task<AccountingAddMaterialInsuranceAmountModel.Response> AddMaterialInsuranceAmountAsync(AddMaterialInsuranceAmountDto model)
    {
        var request = _mapper.Map<AccountingAddMaterialInsuranceAmountModel.Request>(model);
        await SetAccessToken(request);

        return await _accountingApi.AddMaterialInsuranceAmountAsync(request);
    }

    /// <summary>
    /// Same order as the add: map, attach the token, then call the update on _accountingApi.
    /// </summary>
    public async Task UpdateMaterialInsuranceAmountAsync(UpdateMaterialInsuranceAmountDto model)
    {
        var request = _mapper.Map<AccountingUpdateMaterialInsuranceAmountModel.Request>(model);
        await SetAccessToken(request);

        await _accountingApi.UpdateMaterialInsuranceAmountAsync(request);
    }

    public async Task<List<AccountingGetMaterialInsuranceAmountsModel.Response>> GetMaterialInsuranceAmountsAsync(AccountingGetMaterialInsuranceAmountsModel.Request request)
    {
        return await _accountingApi.GetMaterialInsuranceAmountsAsync(request);
    }

    /// <summary>
    /// This overload builds the search request from the DTO instead of taking one from the caller.
    /// </summary>
    public async Task<List<AccountingGetMaterialInsuranceAmountsModel.Response>> GetMaterialInsuranceAmountsAsync(GetMaterialInsuranceAmountDto model)
    {
        // Only CenterId, MaterialId, InsuranceId and DocumentDate are copied; every other property
        // of the request keeps its default value.
        return await _accountingApi.GetMaterialInsuranceAmountsAsync(new AccountingGetMaterialInsuranceAmountsModel.Request
        {
            CenterId = model.CenterId,
            MaterialId = model.MaterialId,
            InsuranceId = model.InsuranceId,
            DocumentDate = model.DocumentDate,
        });
    }

    public async Task<AccountingGetMaterialInsuranceAmountByIdModel.Response> GetMaterialInsuranceAmountByIdAsync(int id)
    {
        // The request carries only the id passed in.
        return await _accountingApi.GetMaterialInsuranceAmountByIdAsync(new() { Id = id });
    }

    public async Task DeleteMaterialInsuranceAmountAsync(AccountingDeleteMaterialInsuranceAmountModel.Request request)
    {
        await SetAccessToken(request);

        await _accountingApi.DeleteMaterialInsuranceAmountAsync(request);
    }

    #endregion

    #region SaleFactor

    /// <summary>
    /// The sale factor DTO is mapped with _mapper, so the shape of the request depends on the
    /// mapping registered for this pair of types.
    /// </summary>
    public async Task<AccountingAddSaleFactorModel.Response> AddSaleFactorAsync(AddSaleFactorDto model)
    {
        var request = _mapper.Map<AccountingAddSaleFactorModel.Request>(model);
        await SetAccessToken(request);

        return await _accountingApi.AddSaleFactorAsync(request);
    }

    /// <summary>
    /// Updates use the same map, token and call order as adds; nothing is returned to the caller.
    /// </summary>
    public async Task UpdateSaleFactorAsync(EditSaleFactorDto model)
    {
        var request = _mapper.Map<AccountingUpdateSaleFactorModel.Request>(model);
        await SetAccessToken(request);

        await _accountingApi.UpdateSaleFactorAsync(request);
    }

    public async Task<List<AccountingGetSaleFactorsModel.Response>> GetSaleFactorsAsync(SearchFactorParams model)
    {
        // The request is built by hand instead of with _mapper.Map. The center is taken from _centerService, not
        // from the caller, and the date fields are turned into text with ToString on the model
        // values. A field added to SearchFactorParams will not reach the accounting side unless it
        // is also set here.
        return await _accountingApi.GetSaleFactorsAsync(new AccountingGetSaleFactorsModel.Request
        {
            BearerToken = model.BearerToken,
            ClinicId = _centerService.GetCenterId().ClinicId, OfficeId = _centerService.GetCenterId().OfficeId,
            From = model.From.ToString(),
            UpTo = model.UpTo.ToString(),
            CustomerId = model.CustomerId,
            IsConfirmed = model.IsConfirmed,
            IsEditable = model.IsEditable,
            IsRemoved = model.IsRemoved,
            NeedCheck = model.NeedCheck,
            OrderFromDate = model.OrderFromDate.ToString(),
            OrderToDate = model.OrderToDate.ToString(),
            Page = model.Page,
            PageSize = model.PageSize,
            Sort = model.Sort,
            PageIndex = model.PageIndex,
            OnlyNotDeliveredOrders = model.OnlyNotDeliveredOrders,
            OnlyNotInvoicedOrders = model.OnlyNotInvoicedOrders,
            Status = model.Status,
            SearchText = model.SearchText,
            HasCartexRequest = model.HasCartexRequest,
        });
    }

    /// <summary>
    /// Builds an Excel stream of sale factors from the same search parameters the listing takes.
    /// </summary>
    public async Task<MemoryStream> ExportSaleFactorsToExcelAsync(SearchFactorParams model)
    {
        var centerId = _centerService.GetCenterId();
        var albenorModel = _mapper.Map<AccountingGetSaleFactorsModel.Request>(model);

        // Reusing GetSaleFactorsAsync keeps the exported rows consistent with the listing: the
        // same center from _centerService, the same date-to-text conversion, and the same Page and
        // PageSize from the model.
        List<AccountingGetSaleFactorsModel.Response> list = await GetSaleFactorsAsync(model);

        // The in-memory list is wrapped with AsQueryable, and the response type is given as both
        // type arguments, so the rows are exported in the shape the accounting side returned them.
        var result = await _documentService.ExportReportToExcelAsync<AccountingGetSaleFactorsModel.Response, AccountingGetSaleFactorsModel.Response>(query: list.AsQueryable(),
            model: new ExportToExcelBaseModel()
            {
                SheetName = "SaleFactors",
                Title = "  فاکتور فروش  "
            }, 500);

        // The stream produced by _documentService is returned to the caller without further
        // changes.
        return result;
    }

    public async Task<AccountingGetSaleFactorByIdModel.Response> GetSaleFactorByIdAsync(int id)
    {
        // The single sale factor is looked up with a request built from the id alone.
        return await _accountingApi.GetSaleFactorByIdAsync(new() { Id = id });
    }

    public async Task SetAccountDocumentForSaleFactorAsync(AccountingSetAccountDocumentForSaleFactor.Request request)
    {
        var centerId = _centerService.GetCenterId();
        // The argument check comes before SetAccessToken and the remote call, so a null request
        // goes no further than this line.
        Ensure.ArgumentNotNull(request, nameof(request));

        // The token goes onto the caller's own request object, which is then passed on unchanged.
        await SetAccessToken(request);

        await _accountingApi.SetAccountDocumentForSaleFactorAsync(request);
    }

    /// <summary>
    /// Takes only an id; the delete request is created here, so callers never build the accounting
    /// type themselves.
    /// </summary>
    public async Task DeleteSaleFactorAsync(int id)
    {
        var request = new AccountingDeleteSaleFactorModel.Request
        {
            Id = id,
        };
        // As with the other deletes, the token is attached before _accountingApi is called.
        await SetAccessToken(request);

        await _accountingApi.DeleteSaleFactorAsync(request);
    }

    /// <summary>
    /// Returns a per-customer sales summary for the date range in the model.
    /// </summary>
    public async Task<SalesOverviewByCustomerResponse> SalesOverviewByCustomerAsync(SalesOverviewRequest model)
    {
        var centerId = _centerService.GetCenterId();

        // Only From and UpTo are copied from the model; the request built here carries no other
        // filter.
        var request = new AccountingSalesOverviewByCustomerModel.Request
        {
            From = model.From,
            UpTo = model.UpTo
        };
        await SetAccessToken(request);

        // The raw accounting result is kept in a local variable so it can be mapped below.
        var result = await _accountingApi.SalesOverviewByCustomerAsync(request);

        // The accounting result is mapped with _mapper into the application response type. Each of the
        // three overview methods relies on having a mapping registered for its own pair of types.
        return _mapper.Map<SalesOverviewByCustomerResponse>(result);
    }

    public async Task<SaleOverviewByMaterialResponse> SalesOverviewByMaterialAsync(SalesOverviewRequest model)
    {
        var centerId = _centerService.GetCenterId();

        // This follows the same order as the customer overview: build the range-only request,
        // attach the token, call _accountingApi, then map the result.
        var request = new AccountingSalesOverviewByMaterialModel.Request
        {
            From = model.From,
            UpTo = model.UpTo
        };
        await SetAccessToken(request);

        var result = await _accountingApi.SalesOverviewByMaterialAsync(request);

        return _mapper.Map<SaleOverviewByMaterialResponse>(result);
    }

    /// <summary>
    /// Gives the profit and loss view of sales for the same From and UpTo range as the other two
    /// overviews.
    /// </summary>
    public async Task<SaleOverviewByProfitAndLossResponse> SalesOverviewByProfitAndLossAsync(SalesOverviewRequest model)
    {
        var centerId = _centerService.GetCenterId();

        var request = new AccountingSalesOverviewByProfitAndLossModel.Request
        {
            From = model.From,
            UpTo = model.UpTo
        };
        await SetAccessToken(request);

        // The result is taken from _accountingApi only after the token step on the line above has
        // finished.
        var result = await _accountingApi.SalesOverviewByProfitAndLossAsync(request);

        // The mapped type here is SaleOverviewByProfitAndLossResponse, so this call depends on a
        // mapping registered for that type.
        return _mapper.Map<SaleOverviewByProfitAndLossResponse>(result);
    }

    #endregion
}
