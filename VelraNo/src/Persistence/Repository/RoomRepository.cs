using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class RoomRepository(ApplicationDbContext context) : IRoomRepository
{
    /// <summary>
    /// Not center-filtered. Null also when no room has the given id.
    /// </summary>
    public async Task<int?> GetRoomQueueStartNumberAsync(int roomId)
    {
        return await context.Rooms
            .Where(x => x.Id == roomId)
            .Select(x => x.QueueStartNumber)
            .FirstOrDefaultAsync();
    }

    public async Task<bool> IsExist(int roomId)
    {
        return await context.Rooms.AnyAsync(x => x.Id == roomId);
    }
}
