/*
 * Declares per-material insurance amounts. AddAsync returns the MaterialInsuranceAmount entity and
 * reads come back as MaterialInsuranceAmountForResponse. CalculatePriceAsync turns a
 * CalculateMaterialInsuranceAmountDto into a CalculateMaterialInsuranceAmountResponse.
 */
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Responses.MaterialInsuranceAmount;
using VelraNo.Domain.Entities.AccountingObjects;

namespace VelraNo.Application.Contracts.Services;

public interface IMaterialInsuranceAmountService
{
	Task<MaterialInsuranceAmount> AddAsync(AddMaterialInsuranceAmountDto request);
	Task UpdateAsync(UpdateMaterialInsuranceAmountDto request);
	Task<MaterialInsuranceAmountForResponse> GetByIdAsync(int id);
	Task DeleteAsync(int id);
	Task<CalculateMaterialInsuranceAmountResponse> CalculatePriceAsync(
		CalculateMaterialInsuranceAmountDto calculateDto);

	Task<IEnumerable<MaterialInsuranceAmountForResponse>> GetAsync(GetMaterialInsuranceAmountDto dto);
	/// <summary>
	/// Unlike GetByIdAsync, returns the MaterialInsuranceAmount entity itself rather than the
	/// response DTO.
	/// </summary>
	Task<MaterialInsuranceAmount> FindAsync(int id);
}
