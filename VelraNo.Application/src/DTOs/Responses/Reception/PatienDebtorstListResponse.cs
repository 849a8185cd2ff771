namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// A reception whose services cost differs from its shares plus discounts.
/// </summary>
public class PatienDebtorstListResponse
{
    public int ReceptionId { get; set; }
    public int? CustomId { get; set; }
    public int PatientId { get; set; }
    public string PatientFullName { get; set; }
    public DateTime ReceptionDate { get; set; }
    public long ServicesCost { get; set; }
    public long Shares { get; set; }
    public long Discounts { get; set; }
    public long Difference { get; set; }
}
