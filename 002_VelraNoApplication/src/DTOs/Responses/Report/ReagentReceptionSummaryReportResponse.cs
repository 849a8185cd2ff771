namespace VelraNo.Application.DTOs.Responses.Report;

public class ReagentReceptionSummaryReportResponse
{
    public byte[] Data { get; set; }
    public string AcceptedDiagnosticCounts { get; set; }
    public int CountPatients { get; set; }
    public string CountsByReferralSources { get; set; }
    public bool Title { get; set; }
}
