/*
 * Carries one chat message between a sender and a receiver, with its read flag and creation time.
 */
namespace VelraNo.Application.DTOs.Responses.Message;

public class GetMessagesResponse
{
    public int Id { get; set; }
    public int SenderId { get; set; }
    public int ReceiverId { get; set; }
    public string MessageText { get; set; }
    public bool IsRead { get; set; }
    public DateTime CreateDate { get; set; }
}
