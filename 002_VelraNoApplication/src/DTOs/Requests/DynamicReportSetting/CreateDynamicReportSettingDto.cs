using VelraNo.Domain.Entities.DynamicReport;

namespace VelraNo.Application.DTOs.Requests.DynamicReportSetting;

public class CreateDynamicReportSettingDto
{
    public string Title { get; set; }
    public int ReportType { get; set; }
    public string ReportTitle { get; set; }
    public int[] DoctorIds { get; set; }
    public List<DynamicReportSettingDataHeadType> Columns { get; set; }
}
