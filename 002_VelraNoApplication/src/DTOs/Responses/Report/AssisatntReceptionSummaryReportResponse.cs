namespace VelraNo.Application.DTOs.Responses.Report;

public class AssisatntReceptionSummaryReportResponse
{
    public byte[] Data { get; set; }
}
