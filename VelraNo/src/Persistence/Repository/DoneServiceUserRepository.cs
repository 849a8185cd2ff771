/*
 * Changes DoneServiceUsers rows in two ways. Removing or updating a batch only stages changes on
 * the context for a later save, while removing by reception deletes in the database at once.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class DoneServiceUserRepository(ApplicationDbContext context) : IDoneServiceUserRepository
{
    public void RemoveByDoneServiceUsers(IEnumerable<DoneServiceUsers> doneServiceUsers)
    {
        context.DoneServiceUsers.RemoveRange(doneServiceUsers);
    }

    public async Task RemoveByReception(int receptionId)
    {
        // ExecuteDeleteAsync issues one DELETE for every row whose done service has this reception
        // id. It loads no entities and does not wait for SaveChanges, so entities already tracked
        // stay in memory.
        await context.DoneServiceUsers.Where(x => x.DoneService.ReceptionId == receptionId).ExecuteDeleteAsync();
    }

    public void Update(IEnumerable<DoneServiceUsers> doneServiceUsers)
    {
        context.DoneServiceUsers.UpdateRange(doneServiceUsers);
    }
}
