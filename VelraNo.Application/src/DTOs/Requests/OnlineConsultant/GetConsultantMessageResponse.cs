namespace VelraNo.Application.DTOs.Requests.OnlineConsultant;

/// <summary>
/// A message of an online consultation with its sender's name.
/// </summary>
public class GetConsultantMessageResponse
{
    public int Id { get; set; }
    public int OnlineConsultantId { get; set; }
    public string Message { get; set; }
    public string FileName { get; set; }
    public int SenderId { get; set; }
    public string SenderFullName { get; set; }
    public bool IsRead { get; set; }
    public DateTime CreateDate { get; set; }
}
