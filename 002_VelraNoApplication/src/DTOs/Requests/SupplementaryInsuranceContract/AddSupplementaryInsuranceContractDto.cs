using VelraNo.Application.DTOs.Responses.InsuranceContract;

namespace VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;

public class AddSupplementaryInsuranceContractDto
{
    public int MainCenterTariffId { get; set; }
    public int SupplementaryInsuranceId { get; set; }
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
    public int? PatientGroupId { get; set; }
}
