/*
 * Declares add, update, delete, listing and an existence check for insurance funds. AddAsync hands
 * back the InsuranceFunds entity, and GetAsync lists the funds under one insurance id.
 */
using VelraNo.Application.DTOs.Requests.InsuranceFunds;
using VelraNo.Application.DTOs.Responses.InsuranceFunds;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IInsuranceFundsService
{
	Task<InsuranceFunds> AddAsync(AddInsuranceFundDto addInsuranceFundDto);
	Task UpdateAsync(UpdateInsuranceFundDto updateInsuranceFundDto);
	Task DeleteAsync(int id);
	Task<IEnumerable<GetInsuranceFundsResponse>> GetAsync(int insuranceId);
	Task<bool> IsExistAsync(int insuranceFundsId);
}
