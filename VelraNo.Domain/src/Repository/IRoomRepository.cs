/*
 * Looks up a room's nullable queue start number and checks room existence.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IRoomRepository
{
    Task<int?>GetRoomQueueStartNumberAsync(int roomId);
    Task<bool>IsExist(int roomId);
}
