namespace VelraNo.Application.Exceptions;

/// <summary>
/// A bad request whose answer carries data for the caller besides the message.
/// </summary>
public class BadRequestWithDataException(BadRequestWithDataExceptionModel model) : BadRequestException(model.Message)
{
    public BadRequestWithDataExceptionModel Model { get; } = model;
}

/// <summary>
/// The message and the data that travel with a BadRequestWithDataException.
/// </summary>
public record BadRequestWithDataExceptionModel(string Message, object Data);
