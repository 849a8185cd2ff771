using VelraNo.Application.DTOs.Responses.InsuranceContract;

namespace VelraNo.Application.DTOs.Responses;

public class GetDoctorFinancialAmountWorkTimeResponse
{
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
}
