namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class UpdateTreatmentPeriodTimesDto
{
    public int Id { get; set; }
}
