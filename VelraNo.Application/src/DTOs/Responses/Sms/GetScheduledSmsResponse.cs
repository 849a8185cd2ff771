/*
 * Describes a scheduled SMS with its receivers, text, planned send time, an optional done date and
 * a success flag.
 */
namespace VelraNo.Application.DTOs.Responses.Sms;

public class GetScheduledSmsResponse
{
    public int Id { get; set; }
    public List<ScheduledSmsNumberDto> Receivers { get; set; } = new();
    public string Text { get; set; }
    public DateTime SendDateTime { get; set; }
    public DateTime? DoneDate { get; set; }
    public bool IsSuccessful { get; set; }   
}

public class ScheduledSmsNumberDto
{
    public string Mobile { get; set; }
}
