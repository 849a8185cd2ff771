/*
 * Removes a batch of DoneServiceStep entities passed in as objects.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IDoneServiceStepRepository
{
    void Remove(IEnumerable<DoneServiceStep> items);
}
