using FileStore.API.Shared.Infra.Extensions;
using FileStore.API.Shared.Models;

namespace FileStore.API.Shared.Services;

/// <summary>
/// Reads the caller's center from the CenterId, ClinicId and OfficeId claims of its bearer token,
/// the claim names VelraNo writes; an empty or missing ClinicId or OfficeId gives null.
/// </summary>
public class CenterService(IHttpContextAccessor httpContextAccessor, IJwtService jwtService) : ICenterService
{
    public CenterInfo GetCenterInfo()
    {
        var token = httpContextAccessor.HttpContext!.GetBearerToken();
        return new CenterInfo
        {
            CenterId = Guid.Parse(jwtService.GetClaim(token, nameof(CenterInfo.CenterId))),
            ClinicId = int.TryParse(jwtService.GetClaim(token, nameof(CenterInfo.ClinicId)), out var clinicId) ? clinicId : null,
            OfficeId = int.TryParse(jwtService.GetClaim(token, nameof(CenterInfo.OfficeId)), out var officeId) ? officeId : null
        };
    }
}
