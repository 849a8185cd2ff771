using VelraNo.Shared;

namespace VelraNo.Application.DTOs.Requests.DynamicReport;

public class UpdateDynamicReportDto
{
    public string Title { get; set; }
    public AppEnums.DynamicReportType ReportType { get; set; }
    public List<DynamicReportHeadColumn> Columns { get; set; } = [];

    /// <summary>
    /// A head column of the layout: its type, text, look and child columns.
    /// </summary>
    public class DynamicReportHeadColumn
    {
        public string Text { get; set; }
        public AppEnums.DynamicReportHeadColumnType ColumnType { get; set; }
        public int Width { get; set; }
        public string BackgroundColor { get; set; }
        public string Color { get; set; }
        public List<DynamicReportChildColumn> Children { get; set; } = [];
    }

    /// <summary>
    /// A child column of the layout, with its own children.
    /// </summary>
    public class DynamicReportChildColumn
    {
        public AppEnums.DynamicReportChildColumnType ColumnType { get; set; }
        public int Width { get; set; }
        public string BackgroundColor { get; set; }
        public string Color { get; set; }
        public List<DynamicReportChildColumn> Children { get; set; } = [];
    }
}
