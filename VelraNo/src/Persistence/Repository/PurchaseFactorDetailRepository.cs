/*
 * Lists the ids of purchase factor details for a material, clinic and office whose expiration date
 * is within 30 days from now or has already passed.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class PurchaseFactorDetailRepository(ApplicationDbContext context) : IPurchaseFactorDetailRepository
{
    public async Task<List<int>> GatExpiredIds(int? materialId, int? officeId, int? clinicId)
    {
        // DateDiffDay counts days from now to the expiration date. An expiry 10 days ahead gives
        // 10 and one 5 days past gives -5, so both are kept. A null argument uses EF null
        // semantics, matching only null columns.
        return await context.PurchaseFactorDetails
             .Where(x => x.MaterialId == materialId && x.Factor.ClinicId == clinicId && x.Factor.OfficeId == officeId).Where(s => EF.Functions.DateDiffDay(DateTime.Now, s.ExpirationDate) <= 30).Select(x => x.Id)
           .ToListAsync();
    }
}
