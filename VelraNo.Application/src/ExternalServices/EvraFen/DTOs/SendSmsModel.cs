/*
 * Pairs an SMS request of message and mobile number with an empty response.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public sealed record SendSmsModel
{
    #region Nested Types

    public record Request(string Message, string ToMobile) : BaseFarazSmsRequest;

    public record Response;

    #endregion
}
