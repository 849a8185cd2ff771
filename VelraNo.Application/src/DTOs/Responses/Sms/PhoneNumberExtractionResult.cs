/*
 * Splits extracted phone numbers into all, valid, invalid and duplicate lists, with a success
 * flag.
 */
namespace VelraNo.Application.DTOs.Responses.Sms;

public record PhoneNumberExtractionResult(
    List<string> AllNumbers,
    List<string> ValidNumbers,
    List<string> InvalidNumbers,
    List<string> duplicateNumbers,
    bool IsSuccess
);
