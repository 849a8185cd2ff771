namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A reception's reason for reference; null clears it.
/// </summary>
public class UpdateReasonForReferenceCodeDto
{
    public int ReceptionId { get; set; }
    public int? ReasonForReferenceId { get; set; }
}
