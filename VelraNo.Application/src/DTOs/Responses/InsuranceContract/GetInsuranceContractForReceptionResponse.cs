/*
 * A short view of an insurance contract: its title, insurance and fund ids, contract type and
 * patient group.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.InsuranceContract;

public class GetInsuranceContractForReceptionResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public int? InsuranceId { get; set; }
    public int? InsuranceFundId { get; set; }
    public InsuranceContractType ContractType { get; set; }
    public int? PatientGroupId { get; set; }
}
