namespace VelraNo.Application.DTOs.Responses.Report;

public class GetReceptionReportForPrintResponse
{
    public string items { get; set; }
    public string measurement { get; set; }
    public string reg { get; set; }
    public string concret { get; set; }
    public string capping { get; set; }
}
