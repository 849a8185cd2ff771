/*
 * Removes a batch of DoneServiceBodyOrgan entities passed in as objects.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IDoneServiceBodyOrganRepository
{
    void Remove(IEnumerable<DoneServiceBodyOrgan> items);
}
