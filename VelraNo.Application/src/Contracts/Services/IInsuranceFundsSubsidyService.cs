/*
 * Declares the subsidy operations nested under an insurance fund. AddAsync returns the created
 * InsuranceFundsSubsidies entity, and GetAsync lists subsidies by their parent fund id.
 */
using VelraNo.Application.DTOs.Requests.InsuranceFundsSubsidy;
using VelraNo.Application.DTOs.Responses.InsuranceFundsSubsidy;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IInsuranceFundsSubsidyService
{
	Task<InsuranceFundsSubsidies> AddAsync(AddInsuranceFundsSubsidyDto addInsuranceFundDto);
	Task UpdateAsync(UpdateInsuranceFundsSubsidyDto updateInsuranceFunds);
	Task DeleteAsync(int id);
	Task<IEnumerable<GetInsuranceFundsSubsidyResponse>> GetAsync(int insuranceFundId);
}
