/*
 * Ids of reports to take off the waiting list.
 */
namespace VelraNo.Application.DTOs.Requests.ParaClinicReport;

public class RemoveFromWaitingFoReportDto
{
    public List<int> ReportIds { get; set; }
}
