using System.IdentityModel.Tokens.Jwt;

namespace FileStore.API.Shared.Services;

/// <summary>
/// Reads claims from a raw token without validating it; the bearer middleware has already done so.
/// </summary>
public class JwtService : IJwtService
{
    /// <summary>
    /// Null when the token has no such claim.
    /// </summary>
    public string GetClaim(string token, string claimType) =>
        new JwtSecurityTokenHandler().ReadJwtToken(token).Claims.FirstOrDefault(x => x.Type == claimType)?.Value!;
}
