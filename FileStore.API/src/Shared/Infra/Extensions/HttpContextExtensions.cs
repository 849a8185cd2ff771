namespace FileStore.API.Shared.Infra.Extensions;

public static class HttpContextExtensions
{
    /// <summary>
    /// The raw token of the Authorization header, without its "Bearer " prefix (any case, since
    /// VelraNo sends "bearer ").
    /// </summary>
    public static string GetBearerToken(this HttpContext context)
    {
        var header = context.Request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header["Bearer ".Length..].Trim() : header;
    }
}
