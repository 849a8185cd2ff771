/*
 * Posts a material custom-code deactivation to the accounting server and returns the reply's Data,
 * going through the shared headers, status check and envelope reading used by the other accounting
 * calls.
 */
using VelraNo.Application.DTOs.Requests.MaterialCustomCode;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;

namespace VelraNo.Infrastructure.ExternalServices.AlbenorAccounting;

public partial class AlbenorAccountingApiService
{
    /// <summary>
    /// Marks a material's custom code of an insurance inactive on the accounting server.
    /// </summary>
    public async Task<AccountingAddMaterialModel.Response> MakeInactiveMaterialCustomCodeAsync(AddMaterialCustomCodeDto request)
    {
        var result = await _httpService.PostAsync(UriBuilder("MaterialCustomCode/MakeInactive"), request, GetHeaders(request));
        CheckResponseStatusCode(result);
        // The reply is unwrapped from the accounting envelope and read with the add-material
        // response type.
        return Deserialize<BaseAlbenorAccountingResponseDto<AccountingAddMaterialModel.Response>>(result.Content).Data;
    }
}
