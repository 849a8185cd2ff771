namespace VelraNo.Application.Exceptions;

/// <summary>
/// Thrown when a request is refused with a warning for the user rather than an error.
/// </summary>
public class WarningException(string message) : Exception(message);
