using VelraNo.Domain.Entities.DynamicReport;

namespace VelraNo.Application.DTOs.Requests.DynamicReportSetting;

public class UpdateDynamicReportSettingDto
{
    public int Id { get; set; }
    public string ReportTitle { get; set; }
    public string Title { get; set; }
    public int ReportType { get; set; }
    public int[] DoctorIds { get; set; }
    public List<DynamicReportHeadColumn> Columns { get; set; }
}
