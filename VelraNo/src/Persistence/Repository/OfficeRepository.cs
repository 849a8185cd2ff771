/*
 * Reads office data without tracking: either the title found by a center's GUID text, or the whole
 * office by its numeric id.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class OfficeRepository(ApplicationDbContext context) : IOfficeRepository
{
    public async Task<string?> GetName(string centerId)
    {
        // centerId must be a valid GUID string, or Guid.Parse throws a FormatException. An unknown
        // GUID gives null.
        return await context.Offices.AsNoTracking().Where(p => p.UniqeId == Guid.Parse(centerId)).Select(p => p.Title).FirstOrDefaultAsync();
    }

    public async Task<Domain.Entities.RecentlyAdded.Office?> GetById(int id)
    {
        return await context.Offices.AsNoTracking().Where(x => x.Id == id).FirstOrDefaultAsync();
    }
}
