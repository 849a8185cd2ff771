using System.Security.Claims;
using System.Security.Principal;
using Microsoft.AspNetCore.Http;

namespace VelraNo.Application.Extensions;

/// <summary>
/// The signed-in user as the request's identity carries it.
/// </summary>
public static class IdentityExtensions
{
    /// <summary>
    /// The user id in the identity's NameIdentifier claim; 0, which no user has, when the identity
    /// carries no such claim or it is not a number.
    /// </summary>
    public static int GetUserId(this IIdentity identity)
    {
        var value = (identity as ClaimsIdentity)?.FindFirst(ClaimTypes.NameIdentifier)?.Value;
        return int.TryParse(value, out var userId) ? userId : 0;
    }

    /// <summary>
    /// The id of the user of the current request; 0 outside a request.
    /// </summary>
    public static int CurrentUserId(this IHttpContextAccessor accessor)
    {
        return accessor.HttpContext?.User.Identity?.GetUserId() ?? 0;
    }
}
