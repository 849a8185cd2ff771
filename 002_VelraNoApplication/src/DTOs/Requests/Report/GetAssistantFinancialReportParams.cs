namespace VelraNo.Application.DTOs.Requests.Report;

public class GetAssistantFinancialReportParams
{
    public int AssistantId { get; set; }
    public bool IsDelete { get; set; }
}
