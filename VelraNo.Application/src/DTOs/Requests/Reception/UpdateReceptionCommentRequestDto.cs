namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A reception's comment.
/// </summary>
public class UpdateReceptionCommentRequestDto
{
    public int ReceptionId { get; set; }
    public string Comment { get; set; }
}
