namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

/// <summary>
/// A service of a treatment session with its cost and body organs.
/// </summary>
public class TreatmentPeriodTimeServiceDto
{
    public int CenterServiceDetailId { get; set; }
    public int TreatmentPeriodTimeId { get; set; }
    public decimal ServiceCost { get; set; }
    public List<TreatmentServiceBodyOrganDto> TreatmentServiceBodyOrgans { get; set; }
}
