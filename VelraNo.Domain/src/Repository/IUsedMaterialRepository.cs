/*
 * Records materials used by a reception, lists their material ids, and removes them either by
 * reception id or by passing the entities themselves.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IUsedMaterialRepository
{
    void Add(UsedMaterial usedMaterial);
    Task<List<int>> GetMaterialIdsByReceptionIdAsync(int receptionId);
    Task RemoveAllByReception(int receptionId);
    void RemoveByUserMaterials(IEnumerable<UsedMaterial> userMaterials);
    Task<List<int>> GetMaterialIdsByReceptionsDoneService(int receptionId);
}
