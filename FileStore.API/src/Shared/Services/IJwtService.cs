/*
 * Contract for reading the value of one claim type from a token string.
 */
using System.Security.Claims;

namespace FileStore.API.Shared.Services;

public interface IJwtService
{
    string GetClaim(string token, string claimType);
}
