using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

/// <summary>
/// Reads straight from the injected context; no caching or filtering is added here.
/// </summary>
public class ShiftTimeRepository(ApplicationDbContext context) : IShiftTimeRepository
{
    /// <summary>
    /// Tracked and not center-filtered.
    /// </summary>
    public async Task<ShiftTime?> GetByIdAsync(int Id)
    {
        // Returns null when no shift time has this id, so callers must handle that.
        return await context.ShiftTimes.FirstOrDefaultAsync(x => x.Id == Id);
    }
}
