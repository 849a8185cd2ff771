using VelraNo.Application.DTOs.Responses.AssistantSalary;

namespace VelraNo.Application.DTOs.Responses.DoctorFee;

public class CalculateDoctorFeeResponse
{
    public IEnumerable<GetAssistantDeductionResponse> Deductions { get; set; }
    public IEnumerable<GetAssistantSurplusageResponse> Surplusages { get; set; }
    public long PayableAmount { get; set; }
}
