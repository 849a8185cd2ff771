/*
 * Declares material pack management. CreateAsync returns the MaterialPack entity and GetAsync
 * takes no filter. The select list is searched by the string q, while toggle and delete take only
 * an id.
 */
using VelraNo.Application.DTOs.Requests.MaterialPacks;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IMaterialPackService
{
	Task<MaterialPack> CreateAsync(CreateMaterialPackRequest request);
	Task UpdateAsync(UpdateMaterialPackRequest request);

	Task<IEnumerable<GetMaterialPackResponse>> GetAsync();

	Task<GetMaterialPackByIdResponse> GetByIdAsync(int id);
	Task<IEnumerable<GetMaterialPackSelectListResponse>> GetSelectListAsync(string q);
	Task DeleteAsync(int id);
	Task ToggleAsync(int id);
}
