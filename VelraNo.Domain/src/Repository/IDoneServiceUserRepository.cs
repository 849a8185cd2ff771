/*
 * Removes or updates batches of DoneServiceUsers objects, or asynchronously removes those tied to
 * one reception id.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IDoneServiceUserRepository
{
    void RemoveByDoneServiceUsers(IEnumerable<DoneServiceUsers> doneServiceUsers);

    Task RemoveByReception(int receptionId);
    void Update(IEnumerable<DoneServiceUsers> doneServiceUsers);
}
