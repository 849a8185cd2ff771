/*
 * Carries one SMS phone number as a positional record with value equality.
 */
namespace VelraNo.Application.DTOs.Responses.Patient;

public record GetAllSmsPhonesResponseDto(string SmsPhone);
