/*
 * Declares material group management. Both AddAsync and UpdateAsync return the MaterialGroup
 * entity, and GetAsync filters groups by name.
 */
using VelraNo.Application.DTOs.Requests.MaterialGroup;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IMaterialGroupService
{
	Task<MaterialGroup> AddAsync(AddMaterialGroupDto materialGroupDto);

	Task<MaterialGroup> UpdateAsync(EditMaterialGroupDto materialGroupDto);
	Task<IEnumerable<GetMaterialGroupResponse>> GetAsync(string name);
	Task<GetMaterialGroupResponse> GetByIdAsync(int id);
	Task DeleteAsync(int id);
}
