namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A reception's date.
/// </summary>
public class UpdateReceptionDateDto
{
    public int ReceptionId { get; set; }
    public DateTime ReceptionDate { get; set; }
}
