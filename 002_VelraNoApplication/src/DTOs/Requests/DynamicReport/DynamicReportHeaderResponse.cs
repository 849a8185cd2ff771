namespace VelraNo.Application.DTOs.Requests.DynamicReport;

/// <summary>
/// One head column of a built dynamic report, with the child columns under it.
/// </summary>
public class DynamicReportHeaderResponse
{
    public string Title { get; set; }
    public int Width { get; set; }
    public string BackgroundColor { get; set; }
    public string Color { get; set; }
    public List<DynamicReportChildHeaderResponse> Children { get; set; } = new();
}

/// <summary>
/// A child column under a head column; children may nest one more level.
/// </summary>
public class DynamicReportChildHeaderResponse
{
    public string Title { get; set; }
    public int Width { get; set; }
    public string BackgroundColor { get; set; }
    public string Color { get; set; }
    public List<DynamicReportChildHeaderResponse> Children { get; set; } = new();
}
