/*
 * Reads transactions, transaction types, a two-column balance details report, warehouse materials,
 * warehouse releases and warehouse rotations from the accounting API. Each method builds query
 * parameters or sends the request as a body, calls _apiClient with a URI from UriBuilder and
 * headers from GetHeaders(request), passes the response to CheckResponseStatusCode, then
 * deserializes the content into BaseAlbenorAccountingResponseDto and returns only its Data. The
 * status check runs before response.Content is read, and that content is taken with the
 * null-forgiving operator. The methods share no state beyond _apiClient and these helper members,
 * so they can be called in any order.
 */
using System.Collections.Specialized;
using System.Globalization;
using System.Net.Http.Json;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;
using RestSharp;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
{

 /// <summary>
 /// Builds a query from the request's filters and paging settings; a filter that is null is left
 /// out entirely rather than sent empty.
 /// </summary>
 public async Task<PagedList<AccountingGetTransactionsModel.Response>> GetTransactionsAsync(AccountingGetTransactionsModel.Request request,
                                                                          bool skipPagination = false)
 {
  var queryParam = new NameValueCollection();
  // String interpolation formats these values with the current culture, whereas the balance sheet
  // method below formats its dates with InvariantCulture.
  if (request.From != null)
   queryParam.Add(nameof(request.From), $"{request.From}");
  if (request.UpTo != null)
   queryParam.Add(nameof(request.UpTo), $"{request.UpTo}");
  if (request.GeneralAccountId != null)
   queryParam.Add(nameof(request.GeneralAccountId), $"{request.GeneralAccountId}");
  if (request.SubsidiaryAccountId != null)
   queryParam.Add(nameof(request.SubsidiaryAccountId), $"{request.SubsidiaryAccountId}");

  // The guard skips both a null and an empty list; each id is added under the same "accObjIds"
  // key, so ids 4 and 9 become two values of one key rather than overwriting each other.
  if (request.accObjIds?.Any() == true)
   foreach (var accObjId in request.accObjIds)
   {
    queryParam.Add("accObjIds", $"{accObjId}");
   }

  // With skipPagination the request's PageSize and PageNumber are ignored and the flag is sent
  // with page 1, so the response is expected to hold every matching row in one page.
  if (skipPagination)
  {
   queryParam.Add("skipPagination", "true");
   queryParam.Add("PageNumber", "1");
  }
  else
  {
   queryParam.Add(nameof(request.PageSize), $"{request.PageSize}");
   queryParam.Add(nameof(request.PageNumber), $"{request.PageNumber}");
  }

  // Ordering is always sent; a null OrderBy or OrderType interpolates to an empty string, so the
  // key still appears with no value.
  queryParam.Add(nameof(request.OrderBy), $"{request.OrderBy}");
  queryParam.Add(nameof(request.OrderType), $"{request.OrderType}");
  RestResponse? response = await _apiClient.GetAsync(UriBuilder("Transaction"), queryParam, GetHeaders(request));
  CheckResponseStatusCode(response);
  var result =
   Deserialize<BaseAlbenorAccountingResponseDto<PagedList<AccountingGetTransactionsModel.Response>>>(response.Content!);
  // Only the wrapped Data is returned; any other fields of the response envelope are dropped.
  return result.Data;
 }

 public async Task<List<AccountingGetTransactionTypeModel.Response>> GetTransactionTypeAsync(AccountingGetTransactionTypeModel.Request request)
 {
  // No query parameters are sent; the request object only supplies the headers.
  RestResponse? response = await _apiClient.GetAsync(UriBuilder("transaction/Type"), null, GetHeaders(request));
  CheckResponseStatusCode(response);
  var result = Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetTransactionTypeModel.Response>>>(response.Content!);
  return result.Data;
 }

 public async Task<AccountingGetTwoColumnsBalanceDetailsSheet.Response> GetTwoColumnsBalanceDetailsSheetAsync(
  AccountingGetTwoColumnsBalanceDetailsSheet.Request request)
 {
  // The null check has to come first because From, UpTo and Type are read directly, with no
  // null-conditional access, while the collection is built.
  Ensure.ArgumentNotNull(request, nameof(request));
  var queryParams = new NameValueCollection
  {
   { nameof(AccountingGetTwoColumnsBalanceDetailsSheet.Request.From), request.From.ToString(CultureInfo.InvariantCulture) },
   { nameof(AccountingGetTwoColumnsBalanceDetailsSheet.Request.UpTo), request.UpTo.ToString(CultureInfo.InvariantCulture) },
   { nameof(AccountingGetTwoColumnsBalanceDetailsSheet.Request.Type), request.Type.ToString() }
  };
  // BalanceType is optional and is added only when set, while From, UpTo and Type are always sent.
  if (request.BalanceType != null)
   queryParams.Add(nameof(AccountingGetTwoColumnsBalanceDetailsSheet.Request.BalanceType), $"{request.BalanceType}");
  RestResponse? response = await _apiClient.GetAsync(UriBuilder("report/BalanceDetailsSheet/TwoColumns"), queryParams, GetHeaders(request));
  CheckResponseStatusCode(response);
  var result =
   Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetTwoColumnsBalanceDetailsSheet.Response>>(response.Content!);
  return result.Data;
 }

 public async Task<List<AccountingGetMaterialsModel.Response>> GetWareHouseMaterials(
  AccountingGetMaterialsModel.Request request)
 {
  // Every filter is optional and added only when non-null; the key for the name filter is the
  // lowercase "name", because nameof returns the property name exactly as it is declared.
  var queryParam = new NameValueCollection();
  if (request.ClinicId != null)
   queryParam.Add(nameof(request.ClinicId), $"{request.ClinicId}");
  if (request.OfficeId != null)
   queryParam.Add(nameof(request.OfficeId), $"{request.OfficeId}");
  if (request.DepartmentId != null)
   queryParam.Add(nameof(request.DepartmentId), $"{request.DepartmentId}");
  if (request.WareHouseId != null)
   queryParam.Add(nameof(request.WareHouseId), $"{request.WareHouseId}");
  if (request.MaterialId != null)
   queryParam.Add(nameof(request.MaterialId), $"{request.MaterialId}");
  if (request.name != null)
   queryParam.Add(nameof(request.name), $"{request.name}");
  if (request.From != null)
   queryParam.Add(nameof(request.From), $"{request.From}");
  if (request.UpTo != null)
   queryParam.Add(nameof(request.UpTo), $"{request.UpTo}");

  RestResponse? response =
   await _apiClient.GetAsync(UriBuilder("Material/GetWareHouseMaterialsSelectList"), queryParam, GetHeaders(request));
  CheckResponseStatusCode(response);
  var result =
   Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetMaterialsModel.Response>>>(response.Content!);
  return result.Data;
 }

 public async Task<List<AccountingGetWareHouseReleasesModel.Response>> GetWareHouseReleasesAsync(AccountingGetWareHouseReleasesModel.Request request) 
 {
  // Unlike the other reads, the filters travel in a POST body: the whole request object is
  // serialized rather than being turned into query parameters.
  RestResponse? response = await _apiClient.PostAsync(UriBuilder("WareHouseRelease/get"), request,  GetHeaders(request));
  CheckResponseStatusCode(response);
  var result =
   Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetWareHouseReleasesModel.Response>>>(response.Content!);
  return result.Data;
 }

 public async Task<AccountingGetWareHouseReleaseByIdModel.Response> GetWareHouseReleasesByIdAsync(AccountingGetWareHouseReleaseByIdModel.Request request) 
 {
  // The Id is placed in the path, and the full request is also sent as the POST body.
  RestResponse? response =
   await _apiClient.PostAsync(UriBuilder($"WareHouseRelease/GetById/{request.Id}"),request, GetHeaders(request));
  CheckResponseStatusCode(response);
  var result =
   Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetWareHouseReleaseByIdModel.Response>>(response.Content!);
  return result.Data;
 }

 public async Task<List<AccountingGetWareHouseRotationsModel.Response>> GetWareHouseRotations(AccountingGetWareHouseRotationsModel.Request request)
 {
  // Only the headers come from the request, so no filtering is sent and the whole rotation list is
  // returned.
  RestResponse? response = await _apiClient.GetAsync(UriBuilder("WareHouseRotation/GetAll"), null, GetHeaders(request));
  CheckResponseStatusCode(response);
  var result =
   Deserialize<BaseAlbenorAccountingResponseDto<List<AccountingGetWareHouseRotationsModel.Response>>>(response.Content!);
  return result.Data;
 }
 
 public async Task<AccountingGetWareHouseRotationByIdModel.Response> GetWareHouseRotationsById(AccountingGetWareHouseRotationByIdModel.Request request)
 {
  // Guards against a null request before request.Id is interpolated into the path.
  Ensure.ArgumentNotNull(request, nameof(request));
  RestResponse? response = await _apiClient.GetAsync(UriBuilder($"WareHouseRotation/GetById/{request.Id}"), null, GetHeaders(request));
  CheckResponseStatusCode(response);
  var result =
   Deserialize<BaseAlbenorAccountingResponseDto<AccountingGetWareHouseRotationByIdModel.Response>>(response.Content!);
  return result.Data;
 }
}
