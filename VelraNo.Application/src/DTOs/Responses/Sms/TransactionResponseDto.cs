/*
 * Immutable result that pairs a success flag with a message.
 */
namespace VelraNo.Application.DTOs.Responses.Sms;

public record TransactionResponseDto(bool IsSuccess, string Message);
