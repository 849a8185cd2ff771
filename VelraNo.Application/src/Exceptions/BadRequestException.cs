namespace VelraNo.Application.Exceptions;

/// <summary>
/// Thrown when a request cannot be carried out; the message is meant for the user.
/// </summary>
public class BadRequestException : Exception
{
    public BadRequestException()
    {
    }

    public BadRequestException(string message) : base(message)
    {
    }
}
