/*
 * Removes a batch of PrescribedDrug entities passed in as objects.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IPrescribedDrugRepository
{

    void Remove(IEnumerable<PrescribedDrug> items);
}
