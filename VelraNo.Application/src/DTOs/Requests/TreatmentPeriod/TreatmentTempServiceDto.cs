namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

/// <summary>
/// A service of a session not yet given a time, with its body organs.
/// </summary>
public class TreatmentTempServiceDto
{
    public int CenterServiceDetailId { get; set; }
    public List<TreatmentServiceBodyOrganDto> TreatmentTempServiceBodyOrgans { get; set; }
}
