using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class TreatmentPeriodTimeServiceRepository(ApplicationDbContext context) : ITreatmentPeriodTimeServiceRepository
{
    /// <summary>
    /// Tracked and not center-filtered. Null when no service has the given id.
    /// </summary>
    public async Task<TreatmentPeriodTimeService?> GetWithTreatmentPeriodTime(int id)
    {
        return await context.TreatmentPeriodTimeServices
            .Include(x => x.TreatmentPeriodTime)
            .FirstOrDefaultAsync(x => x.Id == id);
    }
}
