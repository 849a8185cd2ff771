/*
 * Holds one log entry on a received message: its text, creator and creation time.
 */
namespace VelraNo.Application.DTOs.Responses.Sms;

public class GetReceiveMessageLogsResponseDto
{
    public int Id { get; set; }
    public string Text { get; set; }
    public string Creator { get; set; }
    public DateTime CreateDate { get; set; }
}
