namespace VelraNo.Application.DTOs.Requests.Report;

public class GetAssistantWorkSummaryReportParams
{
    public int AssistantId { get; set; }
    public string? NationalCode { get; set; }
    public string AssistantName { get; set; }
    public int DefaultReceptionCount { get; set; }
    public int AssistantServiceCount { get; set; }
    public long AssistantServiceCost { get; set; }
    public int AssistantReceptionCount { get; set; }
    public long AssistantPrice { get; set; }
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public int CenterId { get; set; }
    public int SecretaryId { get; set; }
    public int[] AssistantIds { get; set; }
    public bool IsDelete { get; set; }
    public int? RoomId { get; set; }
    public int DepartmentId { get; set; }
}
