namespace VelraNo.Application.DTOs.Responses.Message;

/// <summary>
/// The Message's own columns, matched by name.
/// </summary>
public class GetMessagesResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int SenderId { get; set; }
    public int ReceiverId { get; set; }
    public string MessageText { get; set; }
    public bool IsRead { get; set; }
}
