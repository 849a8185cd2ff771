/*
 * Queries the EPres drugs endpoints with the base class's plain headers, with no center or
 * database lookup. GetDrugsAsync sends its search as query parameters through GetWithFallback.
 * GetArmedForcesServices posts a JSON body through PostWithFallback. Both check the status code
 * and unwrap the Data field of a paged list. The short names Request and Response resolve to
 * nested types of ArmedForcedGetServicesModel through the static using.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.Drugs;
using static VelraNo.Application.ExternalServices.ArmedForces.DTOs.ArmedForcedGetServicesModel;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Application.ExternalServices.EPresServiceApi.DTOs;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi;

public class EPresDrugsServiceApi : BaseEpresApiService, IEPresDrugsServiceApi, ISingletonDependency
{
    private readonly IHttpService _httpService;

    public EPresDrugsServiceApi(IHttpService httpService, ICacheService cacheService,
        IOptions<AppConfiguration> options, IHttpContextAccessor ctx, IJwtService jwtService)
        : base(cacheService, ctx, jwtService, options)
    {
        _httpService = httpService;
    }

    public async Task<EPresPagedListResponse<GetDrugsResponse>> GetDrugsAsync(SearchDrugsParamters request)
    {
        var serviceURL = "/api/drugs";
        var queryParams = new NameValueCollection();
        // Only text filters that are not null, empty or whitespace are sent. Each key is the
        // property name, so a DrugCode of "123" is sent as DrugCode=123.
        if (!string.IsNullOrWhiteSpace(request.MagicParameter))
            queryParams.Add(nameof(request.MagicParameter), request.MagicParameter);
        if (!string.IsNullOrWhiteSpace(request.DrugCode))
            queryParams.Add(nameof(request.DrugCode), request.DrugCode);
        if (!string.IsNullOrWhiteSpace(request.FullName))
            queryParams.Add(nameof(request.FullName), request.FullName);
        if (!string.IsNullOrWhiteSpace(request.Comment))
            queryParams.Add(nameof(request.Comment), request.Comment);
        if (!string.IsNullOrWhiteSpace(request.Format))
            queryParams.Add(nameof(request.Format), request.Format);

        // Paging is always sent, even when zero, unlike the text filters.
        queryParams.Add(nameof(request.PageNumber), request.PageNumber.ToString());
        queryParams.Add(nameof(request.PageSize), request.PageSize.ToString());
        var response = await GetWithFallback(_httpService, serviceURL, queryParams,GetHeaders());
        CheckResponseStatusCode(response);
        return JsonConvert.DeserializeObject<BaseEPresApiResponse<EPresPagedListResponse<GetDrugsResponse>>>(response
            .Content).Data;
    }

     /// <summary>
     /// Request and Response are the nested types brought in by the static using, not general HTTP
     /// types.
     /// </summary>
     public async Task<EPresPagedListResponse<Response>> GetArmedForcesServices(Request request)
      {
          var serviceURL = "/api/drugs";
      
          var body = JsonConvert.SerializeObject(request);
          // Posts to "/api/drugs/GetArmedForcesServices". A null request serialises to the JSON
          // literal null and is still sent.
          var response = await PostWithFallback(_httpService, $"{serviceURL}/GetArmedForcesServices", body, GetHeaders());
          
          CheckResponseStatusCode(response);
          return JsonConvert.DeserializeObject<BaseEPresApiResponse<EPresPagedListResponse<Response>>>(response.Content).Data;
      }
}
