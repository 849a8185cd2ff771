using VelraNo.Shared;

namespace VelraNo.Application.DTOs.Requests.DynamicReportSetting;

public class CreateDynamicReportSettingDto
{
    public string Title { get; set; }
    public AppEnums.DynamicReportType ReportType { get; set; }
    public string ReportTitle { get; set; }
    public int[] DoctorIds { get; set; }
    public List<DynamicReportSettingDataHeadType> Columns { get; set; }

    /// <summary>
    /// A head column of the layout: its type, text, the values it is filtered on, and its children.
    /// </summary>
    public class DynamicReportSettingDataHeadType
    {
        public AppEnums.DynamicReportHeadColumnType ColumnType { get; set; }
        public string Text { get; set; }
        public int[] Values { get; set; }
        public List<DynamicReportSettingDataChildType> Children { get; set; } = [];
    }

    /// <summary>
    /// A child column of the layout, with its own children.
    /// </summary>
    public class DynamicReportSettingDataChildType
    {
        public AppEnums.DynamicReportChildColumnType ColumnType { get; set; }
        public string Text { get; set; }
        public int[] Values { get; set; }
        public List<DynamicReportSettingDataChildType> Children { get; set; } = [];
    }
}
