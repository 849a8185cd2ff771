namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class AddTreatmentPeriodTimesDto
{
    public int? TreatmentPeriodId { get; set; }
    public List<DoctorReserveTime> TreatmentPeriodTimes { get; set; }
}
