namespace VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;

public class AddMaterialInsuranceAmountDto
{
    public int MaterialId { get; set; }
    public int InsuranceId { get; set; }
    public int? SupplementInsuranceId { get; set; }
}
