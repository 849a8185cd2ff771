namespace VelraNo.Application.Exceptions;

/// <summary>
/// Thrown when the caller's session (or an outside service's token) no longer authorises the request.
/// </summary>
public class UnauthorizedException(string message) : Exception(message);
