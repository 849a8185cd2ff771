/*
 * Marks the given done service status logs as deleted on the shared context. Nothing reaches the
 * database until the context saves its changes.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class DoneServiceStatusLogsRepository(ApplicationDbContext context) : IDoneServiceStatusLogsRepository
{
    public void Remove(IEnumerable<DoneServiceStatusLog> items)
    {
        context.DoneServiceStatusLogs.RemoveRange(items);   
    }
}
