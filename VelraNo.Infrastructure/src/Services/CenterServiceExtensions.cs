using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The center the reports run for when none is chosen: the current user's center.
/// </summary>
public static class CenterServiceExtensions
{
    public static Task<BaseCenterDto> GetDefaultOfficeAsync(this ICenterService centerService)
    {
        return Task.FromResult(centerService.GetCenterId());
    }
}
