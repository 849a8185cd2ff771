namespace VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;

public class UpdateMaterialInsuranceAmountDto
{
    public int Id { get; set; }
}
