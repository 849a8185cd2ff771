namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A reception's tracking codes at the insurers.
/// </summary>
public class UpdateReceptionTrackingCodeDto
{
    public int ReceptionId { get; set; }
    public string TaminTrackingCode { get; set; }
    public string SalamatTrackingCode { get; set; }
}
