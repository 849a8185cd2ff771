/*
 * Adds the contract Id to the create request and reuses its validation.
 */
namespace VelraNo.Application.DTOs.Requests.InsuranceContract
{
    public class UpdateInsuranceContractDto : AddInsuranceContractDto
    {
        public int Id { get; set; }
    }
}
