namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

/// <summary>
/// A body organ a treatment service is given to.
/// </summary>
public class TreatmentServiceBodyOrganDto
{
    public int BodyOrganId { get; set; }
}
