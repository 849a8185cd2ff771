/*
 * Adds sessions to a treatment period. The period id may be null.
 */
namespace VelraNo.Application.DTOs.Requests.TreatmentPeriod;

public class AddTreatmentPeriodTimesDto
{
    public int? TreatmentPeriodId { get; set; }
    public List<TreatmentPeriodTimesDto> TreatmentPeriodTimes { get; set; }
}
