namespace VelraNo.Application.DTOs.Requests.Sms;

public class SendBulkSmsResult
{
    public bool IsSuccess { get; set; }
    public string TotalSendSms { get; set; }
    public string NumberOfValidMobiles { get; set; }
    public string NumberOfInvalidMobiles { get; set; }
}
