namespace VelraNo.Application.DTOs.Requests.DynamicReport;

public class DynamicReportResponse
{
    public bool Title { get; set; }
    public string Headers { get; set; }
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
    public string List { get; set; }
    public string Footer { get; set; }
    public string Rows { get; set; }
}
