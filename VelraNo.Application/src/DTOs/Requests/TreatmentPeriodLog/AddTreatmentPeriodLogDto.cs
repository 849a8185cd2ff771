/*
 * One free-text log entry, attached to a treatment period by its id.
 */
namespace VelraNo.Application.DTOs.Requests.TreatmentPeriodLog;

public class AddTreatmentPeriodLogDto
{
    public string Text { get; set; }
    public int TreatmentPeriodId { get; set; }
}
