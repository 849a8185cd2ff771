/*
 * Filters for a reagent report: start and end dates, a center, a year and month, one reagent or a
 * list of reagents, and a deleted flag.
 */
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetReagentReportParams
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int CenterId { get; set; }
    public int? ReagentId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public bool IsDelete { get; set; }
    public List<int> ReagentIds { get; set; }
}
