using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class UsedMaterialRepository(ApplicationDbContext context) : IUsedMaterialRepository
{
    public void Add(UsedMaterial usedMaterial)
    {
        context.UsedMaterials.Add(usedMaterial);
    }

    /// <summary>
    /// One id per used-material row of the reception, so a material used twice appears twice.
    /// </summary>
    public async Task<List<int>> GetMaterialIdsByReceptionIdAsync(int receptionId)
    {
        return await context.UsedMaterials.AsNoTracking()
            .Where(x => x.ReceptionId == receptionId)
            .Select(x => x.MaterialInsuranceAmount.MaterialId)
            .ToListAsync();
    }

    /// <summary>
    /// Loads every used material of the reception, with or without a done service, and marks them
    /// removed; they are deleted on the next save.
    /// </summary>
    public async Task RemoveAllByReception(int receptionId)
    {
        context.UsedMaterials.RemoveRange(await context.UsedMaterials
            .Where(x => x.ReceptionId == receptionId)
            .ToListAsync());
    }

    public void RemoveByUserMaterials(IEnumerable<UsedMaterial> userMaterials)
    {
        context.UsedMaterials.RemoveRange(userMaterials);
    }

    /// <summary>
    /// Only materials recorded against a done service of the reception count.
    /// </summary>
    public async Task<List<int>> GetMaterialIdsByReceptionsDoneService(int receptionId)
    {
        return await context.UsedMaterials.AsNoTracking()
            .Where(x => x.DoneServiceId != null && x.DoneService.ReceptionId == receptionId)
            .Select(x => x.MaterialInsuranceAmount.MaterialId)
            .ToListAsync();
    }
}
