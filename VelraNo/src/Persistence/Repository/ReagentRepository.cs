/*
 * Checks whether a reagent exists in two ways. In the scoped check, the reagent, clinic and office
 * ids must all match the same row; the other check uses the reagent id alone across every clinic
 * and office.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class ReagentRepository(ApplicationDbContext context) : IReagentRepository
{
    public async Task<bool> IsExist(int reagentId, int clinicId, int officeId)
    {
        return await context.Reagents.AnyAsync(x=>x.Id == reagentId && x.ClinicId == clinicId && x.OfficeId == officeId);
    }
    
    public async Task<bool> IsExistsAsync(int reagentId)
    {
        return await context.Reagents.AsNoTracking().AnyAsync(x => x.Id == reagentId);
    }
}
