/*
 * Declares material unit type management. CreateAsync returns the MaterialUnitType entity,
 * GetAsync and GetByIdAsync share GetMaterialUnitTypeResponse, and GetSelectListAsync uses its own
 * response type.
 */
using VelraNo.Application.DTOs.Requests.MaterialUnitType;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IMaterialUnitService
{
	Task<MaterialUnitType> CreateAsync(CreateMaterialUnitTypeRequest request);
	Task UpdateAsync(UpdateMaterialUnitTypeRequest request);

	Task<IEnumerable<GetMaterialUnitTypeResponse>> GetAsync();

	Task<GetMaterialUnitTypeResponse> GetByIdAsync(int id);

	Task<IEnumerable<GetMaterialUnitTypeSelectListResponse>> GetSelectListAsync();
	Task ToggleAsync(int id);
	Task DeleteAsync(int id);
}
