using VelraNo.Domain.Entities.DynamicReport;

namespace VelraNo.Application.DTOs.Requests.DynamicReport;

public class UpdateDynamicReportDto
{
    public string Title { get; set; }
    public int ReportType { get; set; }
    public List<DynamicReportHeadColumn> Columns { get; set; }
}
