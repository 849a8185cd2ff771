/*
 * Declares custom code management for materials. AddAsync returns an int rather than an entity,
 * and GetAsync lists the codes of one material id.
 */
using VelraNo.Application.DTOs.Requests.MaterialCustomCode;
using VelraNo.Application.DTOs.Responses.MaterialCustomCode;

namespace VelraNo.Application.Contracts.Services;

public interface IMaterialCustomCodeService
{
	Task<int> AddAsync(AddMaterialCustomCodeDto request);
	Task UpdateAsync(UpdateMaterialCustomCodeDto request);
	Task DeleteAsync(int id);
	Task<IEnumerable<GetMaterialCustomCodeDto>> GetAsync(int materialId);
}
