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
    /// A child column of the layout, with its own children; as a computed cell of the yearly and
    /// monthly reports, the figure it shows, whether it is switched off and its section.
    /// </summary>
    public class DynamicReportSettingDataChildType
    {
        public AppEnums.DynamicReportChildColumnType ColumnType { get; set; }
        public string Text { get; set; }
        public int[] Values { get; set; }
        public VelraNo.Domain.Entities.DynamicReport.CalculationType CalculationType { get; set; }
        public bool? Disable { get; set; }
        public VelraNo.Domain.Entities.DynamicReport.DynamicReportSection? Section { get; set; }
        public List<DynamicReportSettingDataChildType> Children { get; set; } = [];
    }
}
