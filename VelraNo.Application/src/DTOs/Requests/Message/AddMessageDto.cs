namespace VelraNo.Application.DTOs.Requests.Message;

/// <summary>A direct message to another user; the sender is the user of the request.</summary>
public class AddMessageDto
{
    public int ReceiverId { get; set; }
    public string MessageText { get; set; }
}
