namespace VelraNo.Application.Exceptions;

/// <summary>
/// Thrown when input fails validation; the message is meant for the user.
/// </summary>
public class ValidationErrorException(string message) : Exception(message);
