/*
 * Searches Tamin para-clinic services on EPres with a GET to "/api/ParaClinics/Tamin". Filter
 * fields are sent only when they have text, and paging is always sent. The call uses the base
 * class's plain headers, checks the status and returns the Data of a paged list.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.ParaClinics;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Application.ExternalServices.EPresServiceApi.DTOs;
using VelraNo.Shared.Common;
using RestSharp;

namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi;

public class EPresParaClinicsServiceApi : BaseEpresApiService, IEPresParaClinicsServiceApi, ISingletonDependency
{
    private readonly IHttpService _httpService;

    public EPresParaClinicsServiceApi(IHttpService httpService, ICacheService cacheService, IHttpContextAccessor ctx,
        IOptions<AppConfiguration> options, IJwtService jwtService)
        : base(cacheService, ctx, jwtService, options)
    {
        _httpService = httpService;
    }

    public async Task<EPresPagedListResponse<TaminParaClinicsResponse>> GetTaminParaClinics(
        SearchTaminParaClinicsParams request)
    {
        var serviceURL = "/api/ParaClinics";
        var queryParams = new NameValueCollection();
        // Blank filters are left out rather than sent as empty values. Each key is the property
        // name, so SrvCode "A1" becomes SrvCode=A1.
        if (!string.IsNullOrWhiteSpace(request.MagicParameter))
            queryParams.Add(nameof(request.MagicParameter), request.MagicParameter);
        if (!string.IsNullOrWhiteSpace(request.SrvName))
            queryParams.Add(nameof(request.SrvName), request.SrvName);
        if (!string.IsNullOrWhiteSpace(request.SrvCode))
            queryParams.Add(nameof(request.SrvCode), request.SrvCode);
        if (!string.IsNullOrWhiteSpace(request.WsSrvCode))
            queryParams.Add(nameof(request.WsSrvCode), request.WsSrvCode);
        if (!string.IsNullOrWhiteSpace(request.SrvType))
            queryParams.Add(nameof(request.SrvType), request.SrvType);


        // Page number and size are always added, even when zero.
        queryParams.Add(nameof(request.PageNumber), request.PageNumber.ToString());
        queryParams.Add(nameof(request.PageSize), request.PageSize.ToString());
        // "/Tamin" is appended to the base path, giving "/api/ParaClinics/Tamin".
        var response = await GetWithFallback(_httpService, $"{serviceURL}/Tamin", queryParams, GetHeaders());
        CheckResponseStatusCode(response);
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<EPresPagedListResponse<TaminParaClinicsResponse>>>(response
                .Content).Data;
    }
}
