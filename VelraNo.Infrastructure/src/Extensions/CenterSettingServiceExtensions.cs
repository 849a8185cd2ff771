using VelraNo.Application.Contracts.Services;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

namespace VelraNo.Infrastructure.Extensions;

/// <summary>
/// What the accounting service reads from a center's settings.
/// </summary>
public static class CenterSettingServiceExtensions
{
    /// <summary>
    /// The code that completes the tracking key of a center's career-order documents: the
    /// center's national code, empty when the center has none.
    /// </summary>
    public static async Task<string> GetCarearDocumentCompleteCodeAsync(this ICenterSettingService centerSettingService,
        AccountingGetLatestAccountDocumentInfoModel.Request request)
        => (await centerSettingService.GetByClinicId(request.CenterId))?.CenterNationalCode ?? string.Empty;
}
