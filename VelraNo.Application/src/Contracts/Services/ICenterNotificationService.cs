/*
 * Contract for center notifications: add, update, delete by id, and a read filtered by a params
 * DTO; add and update return no entity.
 */
using VelraNo.Application.DTOs.Requests.CenterNotification;
using VelraNo.Application.DTOs.Responses.CenterNotification;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterNotificationService
    {
        Task AddAsync(AddCenterNotificationRequestDto request);
        Task UpdateAsync(UpdateCenterNotificationDto request);
        Task<IEnumerable<GetCenterNotificationResponseDto>> GetAsync(GetCenterNotificationParamsRequestDto request);
        Task DeleteAsync(int id);
    }
}
