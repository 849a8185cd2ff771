namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

/// <summary>
/// A session of a treatment period not yet given a time, with its services.
/// </summary>
public class TreatmentPeriodTempTimeDto
{
    public string ActionStatus { get; set; }
    public int Number { get; set; }
    public string? Comment { get; set; }
    public int? DoctorId { get; set; }
    public int? AssistantId { get; set; }
    public List<TreatmentTempServiceDto> TreatmentTempServices { get; set; }
}
