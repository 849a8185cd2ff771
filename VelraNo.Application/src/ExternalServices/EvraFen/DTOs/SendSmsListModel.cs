/*
 * Nests the SMS send request, holding one message and one mobile number, with an empty response
 * record.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public sealed record SendSmsListModel
{
    #region Nested Types

    public record Request(string Message, string ToMobile) : BaseFarazSmsRequest;

    public record Response;

    #endregion
}
