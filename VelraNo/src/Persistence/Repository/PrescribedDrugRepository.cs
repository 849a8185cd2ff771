/*
 * Marks a batch of prescribed drugs as deleted on the shared context. The rows are removed only
 * when the context saves its changes.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class PrescribedDrugRepository(ApplicationDbContext context) : IPrescribedDrugRepository
{
    public void Remove(IEnumerable<PrescribedDrug> items)
    {
        context.PrescribedDrugs.RemoveRange(items);
    }
}
