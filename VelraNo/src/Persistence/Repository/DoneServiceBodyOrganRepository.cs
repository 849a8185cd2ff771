/*
 * Deletes done-service body-organ rows in bulk through the shared EF Core context.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class DoneServiceBodyOrganRepository : IDoneServiceBodyOrganRepository
{
    private readonly ApplicationDbContext _context;

    public DoneServiceBodyOrganRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    public void Remove(IEnumerable<DoneServiceBodyOrgan> items)
    {
        // RemoveRange only marks the items as deleted; the rows leave the database when the
        // context's changes are saved.
        _context.DoneServiceBodyOrgans.RemoveRange(items);
    }
}
