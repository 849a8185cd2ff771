using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The current center (clinic or office) of the request, read from the claims of its token, and
/// the center tokens that carry it to other services.
/// </summary>
public class CenterService(
    IHttpContextAccessor httpContextAccessor,
    ICacheService cacheService,
    IOptions<AppConfiguration> options,
    ApplicationDbContext context) : ICenterService, IScopedDependency
{
    /// <summary>
    /// How long a token made by CreateCenterTokenAsync stays valid.
    /// </summary>
    private static readonly TimeSpan CenterTokenLifetime = TimeSpan.FromHours(12);

    /// <summary>
    /// The center in the request's ClinicId, OfficeId, CenterId and DepartmentId claims. A request
    /// without center claims falls back to the center cached under "CenterInfo" (set while users
    /// are registered outside a center login); without either, every id is null. Never null.
    /// </summary>
    public BaseCenterDto GetCenterId()
    {
        var user = httpContextAccessor.HttpContext?.User;
        var clinicId = ReadIntClaim(user, CustomClaimTypes.ClinicId);
        var officeId = ReadIntClaim(user, CustomClaimTypes.OfficeId);

        if (clinicId is null && officeId is null &&
            cacheService.TryGetValue("CenterInfo", out BaseCenterDto cachedCenter) && cachedCenter is not null)
            return new BaseCenterDto(cachedCenter.ClinicId, cachedCenter.OfficeId)
            {
                CenterId = cachedCenter.CenterId,
                DepartmentId = cachedCenter.DepartmentId
            };

        return new BaseCenterDto(clinicId, officeId)
        {
            CenterId = user?.FindFirst(CustomClaimTypes.CenterId)?.Value,
            DepartmentId = ReadIntClaim(user, CustomClaimTypes.DepartmentId)
        };
    }

    /// <summary>
    /// A JWT carrying the center's ClinicId, OfficeId, CenterId and DepartmentId claims (only the
    /// ones set), issued by the application and signed (HMAC-SHA256) with Setting.SecretKey.
    /// </summary>
    public string CreateCenterTokenAsync(BaseCenterDto centerInfo)
    {
        Ensure.ArgumentNotNull(centerInfo, nameof(centerInfo));
        var setting = options.Value.Setting;

        var claims = new List<Claim>();
        if (centerInfo.ClinicId.HasValue)
            claims.Add(new Claim(CustomClaimTypes.ClinicId, centerInfo.ClinicId.Value.ToString()));
        if (centerInfo.OfficeId.HasValue)
            claims.Add(new Claim(CustomClaimTypes.OfficeId, centerInfo.OfficeId.Value.ToString()));
        if (!string.IsNullOrEmpty(centerInfo.CenterId))
            claims.Add(new Claim(CustomClaimTypes.CenterId, centerInfo.CenterId));
        if (centerInfo.DepartmentId.HasValue)
            claims.Add(new Claim(CustomClaimTypes.DepartmentId, centerInfo.DepartmentId.Value.ToString()));

        var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(setting.SecretKey));
        var token = new JwtSecurityToken(setting.ApplicationName, null, claims, DateTime.UtcNow,
            DateTime.UtcNow.Add(CenterTokenLifetime), new SigningCredentials(key, SecurityAlgorithms.HmacSha256));

        return new JwtSecurityTokenHandler().WriteToken(token);
    }

    /// <summary>
    /// Turns the clinic (or, without a ClinicId, the office) of the request on or off: IsDelete is
    /// flipped and the row stays.
    /// </summary>
    public async Task ToggleAsync(BaseCenterDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        if (request.ClinicId.HasValue)
        {
            var clinic = await context.Clinics.FirstOrDefaultAsync(x => x.Id == request.ClinicId);
            if (clinic is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            clinic.IsDelete = !clinic.IsDelete;
        }
        else
        {
            var office = await context.Offices.FirstOrDefaultAsync(x => x.Id == request.OfficeId);
            if (office is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            office.IsDelete = !office.IsDelete;
        }

        await context.SaveChangesAsync();
    }

    /// <summary>
    /// The clinic's Name, or the office's Title when no ClinicId is given; null for an unknown id.
    /// </summary>
    public async Task<string> GetCenterName(BaseCenterDto centerInfo)
    {
        Ensure.ArgumentNotNull(centerInfo, nameof(centerInfo));

        if (centerInfo.ClinicId.HasValue)
            return await context.Clinics.Where(x => x.Id == centerInfo.ClinicId).Select(x => x.Name)
                .FirstOrDefaultAsync();

        return await context.Offices.Where(x => x.Id == centerInfo.OfficeId).Select(x => x.Title)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// The ids of the users who hold a role (UserRoles) in the request's center, each once.
    /// </summary>
    public IQueryable<int> GetCenterUsers()
    {
        return context.UserRoles.FilterCenter(GetCenterId()).Select(x => x.UserId).Distinct();
    }

    private static int? ReadIntClaim(ClaimsPrincipal user, string claimType)
    {
        return int.TryParse(user?.FindFirst(claimType)?.Value, out var value) ? value : null;
    }
}
