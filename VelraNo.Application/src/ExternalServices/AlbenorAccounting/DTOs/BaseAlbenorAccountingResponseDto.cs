namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

/// <summary>
/// Envelope of the accounting service's answers: a message, and the payload in Data.
/// </summary>
public record BaseAlbenorAccountingResponseDto
{
    public string Message { get; set; }
}

/// <summary>
/// Envelope of the accounting service's answers with a payload of type T.
/// </summary>
public record BaseAlbenorAccountingResponseDto<T> : BaseAlbenorAccountingResponseDto
{
    public T Data { get; set; }
}
