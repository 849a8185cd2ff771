/*
 * SMS report with the balance, counts of successful and failed messages, and the sending line.
 */
namespace VelraNo.Application.DTOs.Requests.SmsApi;

public class GetSmsReportResponse
{
    public int Balance { get; set; }
    public int SuccessfulSmsCount { get; set; }
    public int FailedSmsCount { get; set; }
    public string LineNumber { get; set; }
}
