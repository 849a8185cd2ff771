namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// An assistant's financial report: one row per service with the assistant's and the center's
/// shares.
/// </summary>
public class GetAssistantFinancialAmountReportResponse
{
    public List<GetAssistantFinancialServiceResponse> Services { get; set; } = new();
}

public class GetAssistantFinancialServiceResponse
{
    public string ServiceName { get; set; }
    public long CenterAmount { get; set; }
    public long AssistantAmount { get; set; }
    public long ServiceCost { get; set; }
    public int Count { get; set; }
    public int CenterServiceId { get; set; }
    public long InsuranceAmount { get; set; }
    public long SupplementInsuranceAmount { get; set; }
    public long Discount { get; set; }
    public long ServiceDiscount { get; set; }
    public long CenterDiscount { get; set; }
}
