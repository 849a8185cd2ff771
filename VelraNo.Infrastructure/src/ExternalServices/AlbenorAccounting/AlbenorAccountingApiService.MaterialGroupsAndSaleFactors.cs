/*
 * Wraps the accounting service's material unit type, material group, custom code, insurance amount
 * and sale factor endpoints as async methods of one partial class. Each method builds a URL,
 * mostly through UriBuilder, sends it through _httpService with headers that GetHeaders derives
 * from the request, then passes the response to CheckResponseStatusCode. Methods that return a
 * value then deserialize the content into BaseAlbenorAccountingResponseDto<T> and hand back only
 * its Data. Lists come from POST calls to a "table" path with the request as body, single records
 * come from GET by Id, and update, delete and set calls return nothing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;
using Microsoft.IdentityModel.Tokens;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialCustomCodes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;
using VelraNo.Application.Helpers;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
{
    #region Material

    /// <summary>
    /// Fetches one unit type by Id. For example, Id 7 sends a GET to _baseUrl followed by
    /// /api/MaterialUnitType/7, and the request object is also handed to GetHeaders.
    /// </summary>
    public async Task<AccountingGetMaterialUnitTypeModel.Response> GetMaterialUnitTypeByIdAsync(AccountingGetMaterialUnitTypeModel.Request request) 
    {
        // This path is built from _baseUrl directly instead of through
        // UriBuilder, so a change to UriBuilder does not reach this endpoint.
        var result = await _httpService.GetAsync($"{_baseUrl}/api/MaterialUnitType/{request.Id}", headers: GetHeaders(request));
        // In every method here the status check comes before Deserialize, so the content is parsed
        // only after CheckResponseStatusCode has returned.
        CheckResponseStatusCode(result);
        // The body is read as a response envelope and only its Data is returned, so any other
        // fields the envelope carries are dropped at this point.
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetMaterialUnitTypeModel.Response>>(result.Content).Data;

    }

    #endregion

    #region MaterialGroup

    /// <summary>
    /// The whole request object is the POST body sent to the MaterialGroup path, and the created
    /// group comes back in the envelope's Data.
    /// </summary>
    public async Task<AccountingAddMaterialGroupModel.Response> AddMaterialGroupAsync(AccountingAddMaterialGroupModel.Request request)
    {
        var result = await _httpService.PostAsync<AccountingAddMaterialGroupModel.Request>(UriBuilder("MaterialGroup"), request, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddMaterialGroupModel.Response>>(result.Content).Data;
    }

    public async Task UpdateMaterialGroupAsync(AccountingUpdateMaterialGroupModel.Request request)
    {
        // This check runs before request.Id is read for the URL. Without it, a null request would
        // fail with a NullReferenceException while the path is being built.
        Application.Helpers.Ensure.ArgumentNotNull(request, nameof(request));
        // Only request.Id, in the path, and GetHeaders(request) are used, and the last argument is
        // null. No other field of the request is read in this method.
        var result = await _httpService.PutAsync(UriBuilder($"MaterialGroup/{request.Id}"), (object)GetHeaders(request), null);
        CheckResponseStatusCode(result);
    }

    /// <summary>
    /// Delete sends no body. The Id in the path selects the group, so Id 42 gives MaterialGroup/42.
    /// </summary>
    public async Task DeleteMaterialGroupAsync(AccountingDeleteMaterialGroupModel.Request request)
    {
        Application.Helpers.Ensure.ArgumentNotNull(request, nameof(request));
        var result = await _httpService.DeleteAsync(UriBuilder($"MaterialGroup/{request.Id}"), GetHeaders(request));
        CheckResponseStatusCode(result);
    }

    /// <summary>
    /// The list is fetched with a POST to MaterialGroup/table with the request as the body, and the
    /// envelope's Data is returned as a list.
    /// </summary>
    public async Task<List<AccountingGetMaterialGroupsModel.Response>> GetMaterialGroupsAsync(AccountingGetMaterialGroupsModel.Request request)
    {
        var result = await _httpService.PostAsync<AccountingGetMaterialGroupsModel.Request>(UriBuilder("MaterialGroup/table"), request, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialGroupsModel.Response>>>(result.Content).Data;
    }

    public async Task<AccountingGetMaterialGroupByIdModel.Response> GetMaterialGroupByIdAsync(AccountingGetMaterialGroupByIdModel.Request request)
    {
        // No null check comes first here. A null request therefore fails at request.Id while the
        // URL is built, before any HTTP call is made.
        var result = await _httpService.GetAsync(UriBuilder($"MaterialGroup/{request.Id}"), headers: GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetMaterialGroupByIdModel.Response>>(result.Content).Data;
    }
    
    #endregion
    
    #region MaterialCustomCode

    /// <summary>
    /// Custom codes follow the same add, update, delete and read shape as material groups, on the
    /// MaterialCustomCode path.
    /// </summary>
    public async Task<AccountingAddMaterialCustomCodeModel.Response> AddMaterialCustomCodeAsync(AccountingAddMaterialCustomCodeModel.Request request)
    {
        var result = await _httpService.PostAsync<AccountingAddMaterialCustomCodeModel.Request>(UriBuilder("MaterialCustomCode"), request, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddMaterialCustomCodeModel.Response>>(result.Content).Data;
    }

    public async Task UpdateMaterialCustomCodeAsync(AccountingUpdateMaterialCustomCodeModel.Request request)
    {
        Application.Helpers.Ensure.ArgumentNotNull(request, nameof(request));
        var result = await _httpService.PutAsync(UriBuilder($"MaterialCustomCode/{request.Id}"), (object)GetHeaders(request), null);
        CheckResponseStatusCode(result);
    }

    public async Task DeleteMaterialCustomCodeAsync(AccountingDeleteMaterialCustomCodeModel.Request request)
    {
        Application.Helpers.Ensure.ArgumentNotNull(request, nameof(request));
        var result = await _httpService.DeleteAsync(UriBuilder($"MaterialCustomCode/{request.Id}"), GetHeaders(request));
        CheckResponseStatusCode(result);
    }
    /// <summary>
    /// Returns a single record for request.Id. GetMaterialCustomCodesAsync below returns the table
    /// list instead.
    /// </summary>
    public async Task<AccountingGetMaterialCustomCodeModel.Response> GetMaterialCustomCodesByIdAsync(AccountingGetMaterialCustomCodeModel.Request request)
    {
        var result = await _httpService.GetAsync(UriBuilder($"MaterialCustomCode/{request.Id}"), headers: GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetMaterialCustomCodeModel.Response>>(result.Content).Data;
    }

    /// <summary>
    /// The request is posted as the body to MaterialCustomCode/table, so any fields on the request
    /// travel to the service as part of that body.
    /// </summary>
    public async Task<List<AccountingGetMaterialCustomCodesModel.Response>> GetMaterialCustomCodesAsync(AccountingGetMaterialCustomCodesModel.Request request)
    {
        var result = await _httpService.PostAsync<AccountingGetMaterialCustomCodesModel.Request>(UriBuilder("MaterialCustomCode/table"), request, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialCustomCodesModel.Response>>>(result.Content).Data;
    }

    #endregion

    #region  MaterialInsuranceAmount

    /// <summary>
    /// Insurance amounts use the same pattern on the MaterialInsuranceAmount path: a POST with the
    /// request as body, then Data from the envelope.
    /// </summary>
    public async Task<AccountingAddMaterialInsuranceAmountModel.Response> AddMaterialInsuranceAmountAsync(AccountingAddMaterialInsuranceAmountModel.Request request)
    {
        var result = await _httpService.PostAsync<AccountingAddMaterialInsuranceAmountModel.Request>(UriBuilder("MaterialInsuranceAmount"), request, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddMaterialInsuranceAmountModel.Response>>(result.Content).Data;
    }
    
    /// <summary>
    /// As with the other updates, the request reaches the call only through the Id in the path and
    /// through GetHeaders, with null as the last argument.
    /// </summary>
    public async Task UpdateMaterialInsuranceAmountAsync(AccountingUpdateMaterialInsuranceAmountModel.Request request)
    {
        Application.Helpers.Ensure.ArgumentNotNull(request, nameof(request));
        var result = await _httpService.PutAsync(UriBuilder($"MaterialInsuranceAmount/{request.Id}"), (object)GetHeaders(request), null);
        CheckResponseStatusCode(result);
    }

    public async Task DeleteMaterialInsuranceAmountAsync(AccountingDeleteMaterialInsuranceAmountModel.Request request)
    {
        Application.Helpers.Ensure.ArgumentNotNull(request, nameof(request));
        var result = await _httpService.DeleteAsync(UriBuilder($"MaterialInsuranceAmount/{request.Id}"), GetHeaders(request));
        CheckResponseStatusCode(result);
    }

    /// <summary>
    /// The request is posted as the body to MaterialInsuranceAmount/table, and the returned Data is
    /// the list.
    /// </summary>
    public async Task<List<AccountingGetMaterialInsuranceAmountsModel.Response>> GetMaterialInsuranceAmountsAsync(AccountingGetMaterialInsuranceAmountsModel.Request request)
    {
        var result = await _httpService.PostAsync<AccountingGetMaterialInsuranceAmountsModel.Request>(UriBuilder("MaterialInsuranceAmount/table"), request, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialInsuranceAmountsModel.Response>>>(result.Content).Data;
    }
    /// <summary>
    /// This reads by Id without a null check, like the other GET-by-Id methods in this class.
    /// </summary>
    public async Task<AccountingGetMaterialInsuranceAmountByIdModel.Response> GetMaterialInsuranceAmountByIdAsync(AccountingGetMaterialInsuranceAmountByIdModel.Request request)
    {
        var result = await _httpService.GetAsync(UriBuilder($"MaterialInsuranceAmount/{request.Id}"), headers: GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetMaterialInsuranceAmountByIdModel.Response>>(result.Content).Data;
    }

    #endregion

    #region SaleFactor

    /// <summary>
    /// Sale factors add overview reports and a set-account call on top of the usual add, update,
    /// delete and read calls, all under the SaleFactor path.
    /// </summary>
    public async Task<AccountingAddSaleFactorModel.Response> AddSaleFactorAsync(AccountingAddSaleFactorModel.Request request)
    {
        var result = await _httpService.PostAsync<AccountingAddSaleFactorModel.Request>(UriBuilder("SaleFactor"), request, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddSaleFactorModel.Response>>(result.Content)
            .Data;
    }

    /// <summary>
    /// The null check uses the Ensure name without the namespace prefix. The call itself matches
    /// the other update methods.
    /// </summary>
    public async Task UpdateSaleFactorAsync(AccountingUpdateSaleFactorModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var result = await _httpService.PutAsync(UriBuilder($"SaleFactor/{request.Id}"), (object)GetHeaders(request), null);
        CheckResponseStatusCode(result);
    }

    /// <summary>
    /// Links a sale factor through the SaleFactor/SetAccId/{Id} path. Nothing is returned, so
    /// callers learn of success only from the status check.
    /// </summary>
    public async Task SetAccountDocumentForSaleFactorAsync(AccountingSetAccountDocumentForSaleFactor.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Unlike the add and table calls, the request object is not sent as a body here. The
        // generic argument is Dictionary<string, string>, the second argument is
        // GetHeaders(request) and the third is null.
        var result = await _httpService.PostAsync<Dictionary<string, string>>(UriBuilder($"SaleFactor/SetAccId/{request.Id}"), GetHeaders(request), null);
        CheckResponseStatusCode(result);
    }
    /// <summary>
    /// The path carries no parameters from the request. The request reaches the call only through
    /// GetHeaders.
    /// </summary>
    public async Task<AccountingSalesOverviewByCustomerModel.Response> SalesOverviewByCustomerAsync(AccountingSalesOverviewByCustomerModel.Request request)
    {
        var result = await _httpService.GetAsync(UriBuilder("SaleFactor/GetCustomerSalesOverview"), headers: GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingSalesOverviewByCustomerModel.Response>>(result.Content).Data;
    }

    /// <summary>
    /// Same shape as the customer overview, but on the GetCustomerMaterialOverview path with its
    /// own response type.
    /// </summary>
    public async Task<AccountingSalesOverviewByMaterialModel.Response> SalesOverviewByMaterialAsync(AccountingSalesOverviewByMaterialModel.Request request)
    {
        var result = await _httpService.GetAsync(UriBuilder("SaleFactor/GetCustomerMaterialOverview"), headers: GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingSalesOverviewByMaterialModel.Response>>(result.Content).Data;
    }
    
    /// <summary>
    /// Same shape again, on the GetCustomerProfitAndLossOverview path. Only the envelope's Data is
    /// returned.
    /// </summary>
    public async Task<AccountingSalesOverviewByProfitAndLossModel.Response> SalesOverviewByProfitAndLossAsync(
        AccountingSalesOverviewByProfitAndLossModel.Request request)
    {
        var result = await _httpService.GetAsync(UriBuilder("SaleFactor/GetCustomerProfitAndLossOverview"),
            headers: GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingSalesOverviewByProfitAndLossModel.Response>>(
                result.Content)
            .Data;
    }

    /// <summary>
    /// A GET by Id, so Id 15 requests SaleFactor/15. A null request fails at request.Id before any
    /// call.
    /// </summary>
    public async Task<AccountingGetSaleFactorByIdModel.Response> GetSaleFactorByIdAsync(AccountingGetSaleFactorByIdModel.Request request)
    {
        var result = await _httpService.GetAsync(UriBuilder($"SaleFactor/{request.Id}"), headers: GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetSaleFactorByIdModel.Response>>(result.Content)
            .Data;
    }
    /// <summary>
    /// The request is posted as the body to SaleFactor/table, and the envelope's Data is returned
    /// as the list of sale factors.
    /// </summary>
    public async Task<List<AccountingGetSaleFactorsModel.Response>> GetSaleFactorsAsync(
        AccountingGetSaleFactorsModel.Request request)
    {
        var result = await _httpService.PostAsync<AccountingGetSaleFactorsModel.Request>(
            UriBuilder("SaleFactor/table"), request, GetHeaders(request));
        CheckResponseStatusCode(result);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetSaleFactorsModel.Response>>>(
                result.Content)
            .Data;
    }

    /// <summary>
    /// The null check comes before request.Id is read. The delete then sends no body, only the Id
    /// in the path and the headers.
    /// </summary>
    public async Task DeleteSaleFactorAsync(AccountingDeleteSaleFactorModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var result = await _httpService.DeleteAsync(UriBuilder($"SaleFactor/{request.Id}"),
            GetHeaders(request));
        CheckResponseStatusCode(result);
    }

    #endregion
}
