/*
 * Holds one sent SMS record: receiver, text, send date and success flag.
 */
namespace VelraNo.Application.DTOs.Responses.Sms;

public class GetSendsSmsResponse
{
    public int Id { get; set; }
    public string Receiver { get; set; }
    public string Text { get; set; }
    public DateTime SendDate { get; set; }
    public bool IsSuccess { get; set; }
}
