using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService
{
    /// <summary>
    /// Posts the request as the body and returns the list in the answer's Data.
    /// </summary>
    private async Task<List<TResponse>> GetListAsync<TRequest, TResponse>(string url, TRequest request,
        Dictionary<string, string> headers) where TRequest : class
    {
        var response = await _httpService.PostAsync(url, request, headers);
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<List<TResponse>>>(response.Content).Data;
    }

    /// <summary>
    /// Posts the request as the body and returns the page in the answer's Data.
    /// </summary>
    private async Task<PagedList<TResponse>> GetPagedListAsync<TRequest, TResponse>(string url, TRequest request,
        Dictionary<string, string> headers) where TRequest : class
    {
        var response = await _httpService.PostAsync(url, request, headers);
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<PagedList<TResponse>>>(response.Content).Data;
    }
}
