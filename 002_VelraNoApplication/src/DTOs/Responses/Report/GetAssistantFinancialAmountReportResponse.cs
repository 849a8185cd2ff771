using VelraNo.Application.DTOs.Responses.InsuranceContract;

namespace VelraNo.Application.DTOs.Responses.Report;

public class GetAssistantFinancialAmountReportResponse
{
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
}
