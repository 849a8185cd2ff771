/*
 * Sends a subsidiary account update to the accounting service as a PUT to subsidiaryAccount/{Id}.
 * The request serves as the body and as the source for GetHeaders. After the status check it
 * returns only the Data member of the response envelope.
 */
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingUpdateSubsidiaryAccount;
using VelraNo.Shared.Common;
using Microsoft.Extensions.Options;
using RestSharp;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService : IAlbenorAccountingApiService, ISingletonDependency
{
    public async Task<Response> UpdateSubsidiaryAccountAsync(Request request)
    {
        RestResponse response = await _http.PutAsync(UriBuilder($"subsidiaryAccount/{request.Id}"), request, GetHeaders(request));
        CheckResponseStatusCode(response);
        return Deserialize<BaseAlbenorAccountingResponseDto<Response>>(response.Content!).Data;
    }
}
