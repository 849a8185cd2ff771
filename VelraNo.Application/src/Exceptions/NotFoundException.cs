namespace VelraNo.Application.Exceptions;

/// <summary>
/// Thrown when a record the request names does not exist.
/// </summary>
public class NotFoundException(string message) : Exception(message);
