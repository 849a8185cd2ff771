/*
 * Marks a batch of History entities as deleted on the shared context. The rows are removed only
 * when that context saves its changes.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class AlbenorHistoryRepository(ApplicationDbContext context) : IAlbenorHistoryRepository
{
    public void RemoveByHistories(IEnumerable<History> histories)
    {
        context.History.RemoveRange(histories);   
    }
}
