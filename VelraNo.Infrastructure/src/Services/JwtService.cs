/*
 * Builds and reads JWTs. The Create* methods gather the claims: user id, name and user types, then
 * either the office and clinic lists or the center ids and user type. Create then signs them with
 * HMAC-SHA256, sets the issuer to Setting.ApplicationName with no audience, and makes them valid
 * for twelve hours from now. Tokens for integrated applications carry only the application's id
 * and name. The Get* readers parse the token text with ReadJwtToken and look a claim up by either
 * its long or its short type name.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Models;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Makes and reads the application's tokens: users' and centers' tokens are signed (HMAC-SHA256)
/// with Setting.SecretKey, integrated applications' with Setting.IntegrateAppsSecretKey.
/// </summary>
public class JwtService(IOptions<AppConfiguration> options) : IJwtService, ISingletonDependency
{
    private const string IntegrateAppIdClaim = "IntegrateAppId";
    /// <summary>
    /// This is the lifetime of every token made here. Create adds it to the current UTC time, so a
    /// token made at 08:00 UTC expires at 20:00 UTC.
    /// </summary>
    private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(12);
    private Setting Setting => options.Value.Setting;

    public JwtToken CreateToken(User user, int[] offices, int[] clinics)
    {
        var claims = UserClaims(user);
        // Offices and clinics each go into one comma-joined claim, so [3, 7] becomes "3,7". A null
        // or empty array still adds the claim, with an empty value.
        claims.Add(new Claim(CustomClaimTypes.Offices, string.Join(",", offices ?? [])));
        claims.Add(new Claim(CustomClaimTypes.Clinics, string.Join(",", clinics ?? [])));
        return Create(claims, Setting.SecretKey);
    }

    public JwtToken CreateCenterToken(User user, LogInToCenterRequestDto request, string authToken)
    {
        var claims = UserClaims(user);
        // The request's ids are repacked into a BaseCenterDto so that this overload and the
        // center-only one share CenterClaims.
        claims.AddRange(CenterClaims(new BaseCenterDto(request.ClinicId, request.OfficeId) { CenterId = request.CenterId }));
        claims.Add(new Claim(ClaimTypes.Actor, request.UserType.ToString()));
        return Create(claims, Setting.SecretKey);
    }

    /// <summary>
    /// Makes a token that holds only center ids and no user claims.
    /// </summary>
    public JwtToken CreateCenterToken(BaseCenterDto centerInfo) => Create(CenterClaims(centerInfo).ToList(), Setting.SecretKey);

    public JwtToken CreateIntegrateAppToken(IntegrateApplication application) =>
        Create([new Claim(IntegrateAppIdClaim, application.Id.ToString()), new Claim(ClaimTypes.Name, application.Name ?? "")],
            Setting.IntegrateAppsSecretKey);

    /// <summary>
    /// Returns null when the claim is missing or is not an integer.
    /// </summary>
    public int? GetNameIdentifierByToken(string token) => ToInt(GetClaim(token, ClaimTypes.NameIdentifier));

    public int? GetIntegrateAppIdByToken(string token) => ToInt(GetClaim(token, IntegrateAppIdClaim));

    /// <summary>
    /// The claim's value read from the raw token (with or without its "Bearer " prefix), or null
    /// where the token or the claim is missing.
    /// </summary>
    public string GetClaim(string token, string claimType)
    {
        // Removes the scheme prefix in any letter case, so "bearer abc" gives "abc".
        token = token?.Replace("Bearer ", "", StringComparison.OrdinalIgnoreCase).Trim();
        // With MapInboundClaims off, claim types stay as written in the token, such as nameid.
        // That is why the lookup below also tries ShortName.
        var handler = new JwtSecurityTokenHandler { MapInboundClaims = false };
        // Empty or unreadable text returns null here instead of reaching ReadJwtToken.
        if (string.IsNullOrEmpty(token) || !handler.CanReadToken(token))
            return null;
        var jwt = handler.ReadJwtToken(token);
        return jwt.Claims.FirstOrDefault(c => c.Type == claimType || c.Type == ShortName(claimType))?.Value;
    }

    private static List<Claim> UserClaims(User user)
    {
        // A null UserName becomes an empty value, since a Claim cannot take a null value.
        var claims = new List<Claim> { new(ClaimTypes.NameIdentifier, user.Id.ToString()), new(ClaimTypes.Name, user.UserName ?? "") };
        // Each user type adds a separate claim holding its numeric id. A null UserTypes list adds
        // none.
        claims.AddRange(user.UserTypes?.Select(t => new Claim(CustomClaimTypes.UserType, ((int)t.UserTypeId).ToString())) ?? []);
        return claims;
    }

    private static IEnumerable<Claim> CenterClaims(BaseCenterDto centerInfo)
    {
        // Only the ids that are set become claims, so a token may carry none of them.
        if (centerInfo.ClinicId.HasValue)
            yield return new Claim(CustomClaimTypes.ClinicId, centerInfo.ClinicId.Value.ToString());
        if (centerInfo.OfficeId.HasValue)
            yield return new Claim(CustomClaimTypes.OfficeId, centerInfo.OfficeId.Value.ToString());
        if (!string.IsNullOrEmpty(centerInfo.CenterId))
            yield return new Claim(CustomClaimTypes.CenterId, centerInfo.CenterId);
    }

    private JwtToken Create(List<Claim> claims, string secretKey)
    {
        // The same instant becomes the token's expiry and, converted to local time, the ExpireDate
        // returned to the caller.
        var expires = DateTime.UtcNow.Add(TokenLifetime);
        var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(secretKey));
        // The null audience leaves out the aud claim, and notBefore is set to the current time.
        var token = new JwtSecurityToken(Setting.ApplicationName, null, claims, DateTime.UtcNow, expires,
            new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
        return new JwtToken { Token = new JwtSecurityTokenHandler().WriteToken(token), ExpireDate = expires.ToLocalTime() };
    }

    private static int? ToInt(string value) => int.TryParse(value, out var id) ? id : null;

    /// <summary>
    /// The JWT handler writes the long ClaimTypes URIs under their short names (nameid, unique_name).
    /// </summary>
    private static string ShortName(string claimType) =>
        JwtSecurityTokenHandler.DefaultOutboundClaimTypeMap.TryGetValue(claimType, out var shortName) ? shortName : claimType;
}
