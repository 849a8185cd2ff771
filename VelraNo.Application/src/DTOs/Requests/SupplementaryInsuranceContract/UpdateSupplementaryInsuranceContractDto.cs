/*
 * The add fields plus the Id of the contract to change.
 */
namespace VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;

public class UpdateSupplementaryInsuranceContractDto : AddSupplementaryInsuranceContractDto
{
    public int Id { get; set; }
}
