/*
 * An optional date range, From to UpTo, for the department financial report.
 */
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetFinancialReportByDepartmentParams
{
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
}
