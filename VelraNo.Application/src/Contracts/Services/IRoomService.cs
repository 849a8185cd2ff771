/*
 * Room contract for a center: adding returns the created Room entity, and update takes its own
 * DTO.
 */
using VelraNo.Application.DTOs.Requests.Room;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IRoomService
{
    Task<Room> AddAsync(CreateRoomDto createRoomDto);
    Task UpdateAsync(UpdateRoomDto updateRoomDto);

    /// <summary>
    /// Lists rooms for the given center, optionally narrowed by department id.
    /// </summary>
    Task<IEnumerable<DTOs.Responses.Room.GetRoomResponse>> GetAsync(BaseCenterDto baseCenterDto,
        int? departmentId);
    Task DeleteAsync(int? id);
    IEnumerable<SelectListItemDto> GetRoomTypes();
    /// <summary>
    /// Tells by room id, as a bool, whether the room exists.
    /// </summary>
    Task<bool> IsExist(int roomId);
}
