using VelraNo.Application.DTOs.Responses.InsuranceContract;

namespace VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;

public class AddSupplementaryInsuranceContractDto
{
    public int MainCenterTariffId { get; set; }
    public int SupplementaryInsuranceId { get; set; }
    public ICollection<InsuranceContractServiceResponse>? Services { get; set; }
    public int? PatientGroupId { get; set; }
    public string Title { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public bool IsActive { get; set; }
}
