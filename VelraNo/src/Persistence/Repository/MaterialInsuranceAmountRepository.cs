/*
 * Reads per-material insurance amounts in three ways: by key, as a read-only list joined with
 * insurance and material, or as a projected supplement insurance summary.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Models;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class MaterialInsuranceAmountRepository(ApplicationDbContext context) : IMaterialInsuranceAmountRepository
{
    public async Task<MaterialInsuranceAmount?> FindAsync(int id)
    {
        return await context.MaterialInsuranceAmount.FindAsync(id);
    }

    public async Task<List<MaterialInsuranceAmount>> GetWithInsurance(List<int> materialIds)
    {
        // Returns untracked rows, with Insurance and Material loaded, for the listed materials
        // whose insurance name contains a fixed text. An empty id list yields an empty result.
        return await context.MaterialInsuranceAmount
            .Include(x => x.Insurance)
            .Include(x => x.Material)
            .Where(x=> materialIds.Contains(x.MaterialId) && x.Insurance.Name.Contains("آزاد"))
            .AsNoTracking()
            .ToListAsync();
    }

    public async Task<SupplementInsuranceModel?> GetSupplementInsurance(int id)
    {
        // The filter on a non-null SupplementInsuranceId is what lets the projection read its
        // Value. Null comes back when the id is absent or the row has no supplement insurance.
        return await context.MaterialInsuranceAmount.Where(x=> x.Id == id && x.SupplementInsuranceId != null).Select(x=> new SupplementInsuranceModel(x.SupplementInsuranceId!.Value,x.Material.Name,x.SupplementInsurance.Title)).FirstOrDefaultAsync();
    }
}
