namespace VelraNo.Application.DTOs.Requests.DynamicReport;

public class DynamicReportResponse
{
    public string Title { get; set; }
    public List<DynamicReportHeaderResponse> Headers { get; set; } = [];
    public int Year { get; set; }
    public string ChildHeaders { get; set; }
    public string Contents { get; set; }
    public string DynamicReport { get; set; }
    public string DynamicReportHeaders { get; set; }
    public long Total { get; set; }
    public string Header { get; set; }
    public string ChildHeaderList { get; set; }
    public string Body { get; set; }
    public string Footers { get; set; }
    public string MonthsData { get; set; }
    public string YearTotals { get; set; }
    public string MonthTotals { get; set; }
    public List<Dictionary<string, string>> List { get; set; } = [];
    public string Footer { get; set; }
    public List<List<DynamicReportRowResponse>> Rows { get; set; } = [];
}

/// <summary>
/// One cell of a report row: the head cell's id and title and the figure shown, already formatted.
/// </summary>
public class DynamicReportRowResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string Value { get; set; }
}

/// <summary>
/// A head column of a built report, with the child columns under it.
/// </summary>
public class DynamicReportHeaderResponse : DynamicReportChildHeaderResponse;

/// <summary>
/// A child column of a built report, with the columns nested under it.
/// </summary>
public class DynamicReportChildHeaderResponse
{
    public string Title { get; set; }
    public int Width { get; set; }
    public string BackgroundColor { get; set; }
    public string Color { get; set; }
    public List<DynamicReportChildHeaderResponse> Children { get; set; } = [];
}
