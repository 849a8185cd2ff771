/*
 * Marks a batch of done service steps as deleted on the shared context. The database delete
 * happens only when the context saves its changes.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class DoneServiceStepRepository(ApplicationDbContext context) : IDoneServiceStepRepository
{
    public void Remove(IEnumerable<DoneServiceStep> items)
    {
        context.DoneServiceSteps.RemoveRange(items);
    }
}
