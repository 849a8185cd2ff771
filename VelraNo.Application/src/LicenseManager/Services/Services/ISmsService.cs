/*
 * Declares SMS operations: plain and pattern-based sending, confirmation codes, phone number
 * extraction and validation, sent and received message logs, and scheduled messages. It also
 * covers the account on the SMS API server, including registration, login, reports, cost
 * calculation, payment links and manual charging. Methods that take a BaseCenterDto act for that
 * center.
 */
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Requests.SmsApi;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Sms;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;

namespace LicenseManager.Services.Services;

public interface ISmsService
{
    /// <summary>
    /// Returns success and an optional message code as a tuple. raiseException defaults to true.
    /// </summary>
    Task<(bool result, int? messageCode)> SendSimpleAsync(SimpleSmsDto simpleSmsDto, bool raiseException = true);
    /// <summary>
    /// Takes the text base64-encoded, not as plain text.
    /// </summary>
    Task<PhoneNumberExtractionResult> ExtractPhoneNumbersWithValidation(string base64Text);
    Task<bool> SendWithPatternAsync(SendSmsWithPatternDto sendSmsWithPatternDto);
    Task<PagedList<GetSendsSmsResponse>> GetSendSms(GetSendSmsRequestDto request);
    Task<SmsApiResponse<RegisterSmsApiResponse>> RegisterApiServerAsync(RegisterAppOnSmsApiDto request);
    /// <summary>
    /// Two LoginApiServerAsync overloads exist. This one returns the full API response wrapper, and
    /// the one below returns only a string.
    /// </summary>
    Task<SmsApiResponse<LoginSmsApiResponse>> LoginApiServerAsync(LoginSmsApiDto loginSmsApiDto);
    Task<string> LoginApiServerAsync(GetSmsApiTokenDto loginSmsApiDto);
    Task<GetSmsReportResponse> GetSmsReportAsync(GetSmsApiTokenDto loginSmsApiDto);
    /// <summary>
    /// Takes a username rather than a mobile number, and returns the code alongside the result.
    /// </summary>
    Task<(bool result, string confirmationCode)> SendConfirmationCode(string username);
    /// <summary>
    /// Returns the code with an optional expiry time. The overload below also takes the center.
    /// </summary>
    Task<(bool result, string confirmationCode, DateTime? expireTime)> SendAnonymousConfirmationCode(string mobile);
    /// <summary>
    /// Runs synchronously, unlike the send methods. A matching code is removed, so it verifies once.
    /// </summary>
    bool VerifyAnonymousConfirmationCode(string mobile, string confirmationCode);
    Task<PagedList<ReceiveMessgesResponseDto>> GetReceivedMessagesAsync(GetReceiveMessgesParams request);
    Task AddReceiveMessageLogAsync(AddReceiveMessageLogDto addReceiveMessageLogDto);
    Task<List<GetReceiveMessageLogsResponseDto>> GetReceiveMessageLogAsync(GetReceivedMessageLogsParams getReceivedMessageLogsParams);
    Task<List<GetScheduledSmsResponse>> GetScheduledSmsAsync(DateTime? from, DateTime? upTo);
    Task DeleteScheduledSmsAsync(int id);
    Task<(bool result, string confirmationCode, DateTime? expireTime)> SendAnonymousConfirmationCode(string mobile, BaseCenterDto centerInfo);
    /// <summary>
    /// Runs synchronously and answers only whether the number is valid.
    /// </summary>
    bool IsValidPhoneNumber(string number);
    Task RegisterOnSmsServerAsync(BaseCenterDto centerInfo);
    Task<CalculateSmsCostResponse> CalculateSmsCostAsync(CalculateSmsCostRequest request);
    Task<string> CreateLinkPaymentAsync(CreatePaymentLinkRequest request);
    Task<TransactionResponseDto> ManualChargeSmSAccount(ManualSmsChargeDto data);
}
