namespace VelraNo.Application.DTOs.Requests.Sms;

public class SendBulkSmsDto
{
    public string Text { get; set; }
}
