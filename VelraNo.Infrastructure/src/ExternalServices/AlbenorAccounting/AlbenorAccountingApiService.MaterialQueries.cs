/*
 * Reads material reference data from the accounting service: materials, materials by signature,
 * custom codes, groups, insurance amounts and unit types. The last four can also be fetched as
 * single records by Id. Each method follows one path: it turns the request's set filters into
 * query parameters or an Id path segment, and sends the call through the shared _httpService with
 * a path from UriBuilder and headers from GetHeaders(request). It then passes the response to
 * CheckResponseStatusCode, deserializes the BaseAlbenorAccountingResponseDto envelope and returns
 * its Data. No method here keeps state of its own between calls; the helpers they share live in
 * other parts of this partial class.
 */
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialBySignatures;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialCustomCodes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using RestSharp;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Threading;
using Task = System.Threading.Tasks.Task;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService
    : IAlbenorAccountingApiService, ISingletonDependency
{
    #region Material
    /// <summary>
    /// Filters are optional and independent, and each is added only when it has a value, so a
    /// request with nothing set fetches the unfiltered list. For example, ClinicId = 5 and Name =
    /// "abc" with the rest unset yields just the two parameters ClinicId=5 and Name=abc.
    /// </summary>
    public async Task<List<AccountingGetMaterialsModel.Response>> GetMaterialsAsync(AccountingGetMaterialsModel.Request request, CancellationToken cancellationToken = default)
    {
        // Built fresh on each call, so parameters from one request never carry into another.
        var queryParams = new NameValueCollection();

        // HasValue drops an unset id entirely instead of sending an empty parameter, and ToString
        // on a set nullable gives the underlying value's text.
        if (request.ClinicId.HasValue)
            queryParams.Add("ClinicId", request.ClinicId.ToString());
        if (request.OfficeId.HasValue)
            queryParams.Add("OfficeId", request.OfficeId.ToString());
        if (request.DepartmentId.HasValue)
            queryParams.Add("DepartmentId", request.DepartmentId.ToString());

        // Only null is skipped, so an empty Name string is still added and sent as an empty filter
        // value.
        if (request.Name != null)
            queryParams.Add("Name", request.Name);

        // Keyed ProvinceId here, while the signature query below sends its province filter under
        // ProvinceUid instead.
        if (request.ProvinceId != null)
            queryParams.Add("ProvinceId", request.ProvinceId.ToString());

        // This filter and the two group codes below are sent as their ToString text, so the value
        // on the wire is whatever text their type produces.
        if (request.InsuranceType != null)
            queryParams.Add("InsuranceType", request.InsuranceType.ToString());

        if (request.ClinicGroupCode != null)
            queryParams.Add("ClinicGroupCode", request.ClinicGroupCode.ToString());

        if (request.OfficeGroupCode != null)
            queryParams.Add("OfficeGroupCode", request.OfficeGroupCode.ToString());

        // GetHeaders receives the whole request, so header values are taken from it rather than
        // from the query. The status check runs before deserialization, so an unsuccessful
        // response reaches CheckResponseStatusCode before any parsing is attempted.
        var response = await _httpService.GetAsync(UriBuilder("Material/get"), queryParams, GetHeaders(request));
        CheckResponseStatusCode(response);

        // The payload sits inside BaseAlbenorAccountingResponseDto, and only its Data list is
        // returned. The envelope itself is discarded after the status check.
        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialsModel.Response>>>(response.Content).Data;
    }
    #endregion

    #region MaterialBySignature
    /// <summary>
    /// Takes the same filters as GetMaterialsAsync and builds them the same way, but it calls the
    /// MaterialBySignature path and sends the province under ProvinceUid. A change to one method's
    /// filter list does not carry over to the other.
    /// </summary>
    public async Task<List<AccountingGetMaterialBySignaturesModel.Response>> GetMaterialBySignaturesAsync(AccountingGetMaterialBySignaturesModel.Request request, CancellationToken cancellationToken = default)
    {
        var queryParams = new NameValueCollection();

        if (request.ClinicId.HasValue)
            queryParams.Add("ClinicId", request.ClinicId.ToString());
        if (request.OfficeId.HasValue)
            queryParams.Add("OfficeId", request.OfficeId.ToString());
        if (request.DepartmentId.HasValue)
            queryParams.Add("DepartmentId", request.DepartmentId.ToString());

        if (request.Name != null)
            queryParams.Add("Name", request.Name);

        // ProvinceUid is tested against null and added under its own key, unlike ProvinceId in the
        // material query.
        if (request.ProvinceUid != null)
            queryParams.Add("ProvinceUid", request.ProvinceUid.ToString());

        if (request.InsuranceType != null)
            queryParams.Add("InsuranceType", request.InsuranceType.ToString());

        if (request.ClinicGroupCode != null)
            queryParams.Add("ClinicGroupCode", request.ClinicGroupCode.ToString());

        if (request.OfficeGroupCode != null)
            queryParams.Add("OfficeGroupCode", request.OfficeGroupCode.ToString());

        var response = await _httpService.GetAsync(UriBuilder("MaterialBySignature/get"), queryParams, GetHeaders(request));
        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialBySignaturesModel.Response>>>(response.Content).Data;
    }
    #endregion

    #region MaterialCustomCode
    /// <summary>
    /// Unlike the other list queries, this sends a POST with a null body and no query parameters,
    /// so only what GetHeaders takes from the request can influence the result.
    /// </summary>
    public async Task<List<AccountingGetMaterialCustomCodesModel.Response>> GetMaterialCustomCodesAsync(AccountingGetMaterialCustomCodesModel.Request request, CancellationToken cancellationToken = default)
    {
        var response = await _httpService.PostAsync<Dictionary<string, string>>(UriBuilder("MaterialCustomCode/get"), GetHeaders(request), null);
        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialCustomCodesModel.Response>>>(response.Content).Data;
    }
    /// <summary>
    /// The Id goes into the path rather than the query, so Id = 42 requests
    /// MaterialCustomCode/GetById/42, and null is passed for the query parameters. The envelope's
    /// Data here is one record, not a list.
    /// </summary>
    public async Task<AccountingGetMaterialCustomCodeModel.Response> GetMaterialCustomCodeByIdAsync(AccountingGetMaterialCustomCodeModel.Request request, CancellationToken cancellationToken = default)
    {
        var response = await _httpService.GetAsync(UriBuilder($"MaterialCustomCode/GetById/{request.Id}"), null, GetHeaders(request));
        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetMaterialCustomCodeModel.Response>>(response.Content).Data;
    }
    #endregion

    #region MaterialGroup
    /// <summary>
    /// Sends only the clinic, office and department ids and Name; province, insurance and
    /// group-code filters are not part of this query.
    /// </summary>
    public async Task<List<AccountingGetMaterialGroupsModel.Response>> GetMaterialGroupsAsync(AccountingGetMaterialGroupsModel.Request request, CancellationToken cancellationToken = default)
    {
        var queryParams = new NameValueCollection();

        if (request.ClinicId.HasValue)
            queryParams.Add("ClinicId", request.ClinicId.ToString());
        if (request.OfficeId.HasValue)
            queryParams.Add("OfficeId", request.OfficeId.ToString());
        if (request.DepartmentId.HasValue)
            queryParams.Add("DepartmentId", request.DepartmentId.ToString());

        if (request.Name != null)
            queryParams.Add("Name", request.Name);

        var response = await _httpService.GetAsync(UriBuilder("MaterialGroup/get"), queryParams, GetHeaders(request));
        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialGroupsModel.Response>>>(response.Content).Data;
    }
    /// <summary>
    /// Same Id-in-path pattern as the custom code lookup, reading a single group from the
    /// envelope's Data.
    /// </summary>
    public async Task<AccountingGetMaterialGroupByIdModel.Response> GetMaterialGroupByIdAsync(AccountingGetMaterialGroupByIdModel.Request request, CancellationToken cancellationToken = default)
    {
        var response = await _httpService.GetAsync(UriBuilder($"MaterialGroup/GetById/{request.Id}"), null, GetHeaders(request));
        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetMaterialGroupByIdModel.Response>>(response.Content).Data;
    }
    #endregion

    #region MaterialInsuranceAmount
    /// <summary>
    /// Filters by clinic, office and department only. With none set, an empty collection is passed
    /// rather than null, and the request carries no query parameters.
    /// </summary>
    public async Task<List<AccountingGetMaterialInsuranceAmountsModel.Response>> GetMaterialInsuranceAmountsAsync(AccountingGetMaterialInsuranceAmountsModel.Request request, CancellationToken cancellationToken = default)
    {
        var queryParams = new NameValueCollection();

        if (request.ClinicId.HasValue)
            queryParams.Add("ClinicId", request.ClinicId.ToString());
        if (request.OfficeId.HasValue)
            queryParams.Add("OfficeId", request.OfficeId.ToString());
        if (request.DepartmentId.HasValue)
            queryParams.Add("DepartmentId", request.DepartmentId.ToString());

        var response = await _httpService.GetAsync(UriBuilder("MaterialInsuranceAmount/get"), queryParams, GetHeaders(request));
        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialInsuranceAmountsModel.Response>>>(response.Content).Data;
    }
    /// <summary>
    /// Fetches one insurance amount by putting the Id in the path; no query parameters are sent.
    /// </summary>
    public async Task<AccountingGetMaterialInsuranceAmountByIdModel.Response> GetMaterialInsuranceAmountByIdAsync(AccountingGetMaterialInsuranceAmountByIdModel.Request request, CancellationToken cancellationToken = default)
    {
        var response = await _httpService.GetAsync(UriBuilder($"MaterialInsuranceAmount/GetById/{request.Id}"), null, GetHeaders(request));
        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetMaterialInsuranceAmountByIdModel.Response>>(response.Content).Data;
    }
    #endregion

    #region MaterialUnitType
    /// <summary>
    /// Takes the same three optional ids as the insurance amount list, each added only when it has
    /// a value.
    /// </summary>
    public async Task<List<AccountingGetMaterialUnitTypesModel.Response>> GetMaterialUnitTypesAsync(AccountingGetMaterialUnitTypesModel.Request request, CancellationToken cancellationToken = default)
    {
        var queryParams = new NameValueCollection();

        if (request.ClinicId.HasValue)
            queryParams.Add("ClinicId", request.ClinicId.ToString());
        if (request.OfficeId.HasValue)
            queryParams.Add("OfficeId", request.OfficeId.ToString());
        if (request.DepartmentId.HasValue)
            queryParams.Add("DepartmentId", request.DepartmentId.ToString());

        var response = await _httpService.GetAsync(UriBuilder("MaterialUnitType/get"), queryParams, GetHeaders(request));
        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialUnitTypesModel.Response>>>(response.Content).Data;
    }
    /// <summary>
    /// Single unit type by Id in the path; like the other by-Id lookups, it unwraps a single object
    /// rather than a list from the envelope.
    /// </summary>
    public async Task<AccountingGetMaterialUnitTypeModel.Response> GetMaterialUnitTypeByIdAsync(AccountingGetMaterialUnitTypeModel.Request request, CancellationToken cancellationToken = default)
    {
        var response = await _httpService.GetAsync(UriBuilder($"MaterialUnitType/GetById/{request.Id}"), null, GetHeaders(request));
        CheckResponseStatusCode(response);

        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetMaterialUnitTypeModel.Response>>(response.Content).Data;
    }
    #endregion
}
