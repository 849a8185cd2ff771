/*
 * An optional doctor and an optional date range for the monthly system summary.
 */
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetMonthlySystemSummaryParams
{
    public int? DoctorId { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
}
