namespace VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;

public class SupplementaryInsuranceContractServiceDto
{
}
