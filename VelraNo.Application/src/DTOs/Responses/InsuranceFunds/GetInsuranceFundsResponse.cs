/*
 * Names an insurance fund and the insurance it belongs to, by id and name.
 */
namespace VelraNo.Application.DTOs.Responses.InsuranceFunds;

public class GetInsuranceFundsResponse
{
	public int Id { get; set; }
	public string Name { get; set; }
	public int InsuranceId { get; set; }
	public string InsuranceName { get; set; }
}
