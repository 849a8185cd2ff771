/*
 * Wraps a single base64 string as the input for phone number extraction.
 */
namespace VelraNo.Application.DTOs.Requests.Sms;

public record ExtractPhoneNumbersRequest(string base64);
