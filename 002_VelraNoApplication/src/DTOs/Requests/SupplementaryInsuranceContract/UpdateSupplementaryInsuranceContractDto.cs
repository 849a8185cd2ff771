namespace VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;

public class UpdateSupplementaryInsuranceContractDto
{
    public int Id { get; set; }
}
