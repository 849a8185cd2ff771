/*
 * Removes a given set of History entities, passed in as objects rather than ids.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IAlbenorHistoryRepository
{
    void RemoveByHistories(IEnumerable<History> histories);
}
