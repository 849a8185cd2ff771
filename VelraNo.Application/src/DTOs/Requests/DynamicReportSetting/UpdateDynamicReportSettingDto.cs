/*
 * Updates a saved report setting by Id; its column tree reuses the head and child column types of
 * CreateDynamicReportSettingDto, so both requests share one layout shape.
 */
using VelraNo.Shared;

namespace VelraNo.Application.DTOs.Requests.DynamicReportSetting;

public class UpdateDynamicReportSettingDto
{
    public int Id { get; set; }
    public string ReportTitle { get; set; }
    public string Title { get; set; }
    public AppEnums.DynamicReportType ReportType { get; set; }
    public int[] DoctorIds { get; set; }
    public List<CreateDynamicReportSettingDto.DynamicReportSettingDataHeadType> Columns { get; set; }
}
