namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

/// <summary>
/// One session of a treatment period: its time, provider and services.
/// </summary>
public class TreatmentPeriodTimesDto
{
    public int Id { get; set; }
    public DateTime Date { get; set; }
    public TimeSpan Time { get; set; }
    public int? DoctorId { get; set; }
    public int? CenterDoctorShiftRangeId { get; set; }
    public int? AssistantId { get; set; }
    public int? CenterAssistantShiftRangeId { get; set; }
    public int? TreatmentPeriodTempTimeId { get; set; }
    public List<TreatmentPeriodTimeServiceDto> TreatmentPeriodTimeServices { get; set; }
}
