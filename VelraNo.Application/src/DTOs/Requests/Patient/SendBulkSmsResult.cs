namespace VelraNo.Application.DTOs.Requests.Patient;

/// <summary>
/// The outcome of a bulk send: how many messages went out and how many numbers were valid.
/// </summary>
public class SendBulkSmsResult
{
    public bool IsSuccess { get; set; }
    public int TotalSendSms { get; set; }
    public int NumberOfValidMobiles { get; set; }
    public int NumberOfInvalidMobiles { get; set; }
}
