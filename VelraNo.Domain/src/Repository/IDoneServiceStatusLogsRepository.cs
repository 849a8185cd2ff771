/*
 * Removes a batch of DoneServiceStatusLog entities passed in as objects.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IDoneServiceStatusLogsRepository
{
    void Remove(IEnumerable<DoneServiceStatusLog> items);
}
