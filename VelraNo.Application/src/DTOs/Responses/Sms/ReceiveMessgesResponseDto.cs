/*
 * Holds a received SMS with its sender, line and time, plus its most recent log entry in
 * LatestLog.
 */
namespace VelraNo.Application.DTOs.Responses.Sms;

public class ReceiveMessgesResponseDto
{
    public int Id { get; set; }
    public string Mobile { get; set; }
    public string LineNumber { get; set; }
    public string Text { get; set; }
    public DateTime ReceiveDateTime { get; set; }
    public string Sender { get; set; }
    public GetReceiveMessageLogsResponseDto LatestLog { get; set; }
   
}
