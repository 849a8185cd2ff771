/*
 * Declares notification management: add, edit, remove, a single read and a listing filtered by
 * GetNotificationParams. GetUserNotificationsAsync lists notifications for a center given as a
 * BaseCenterDto. Both list methods return GetNotificationListResponse items.
 */
using VelraNo.Application.DTOs.Requests.Notification;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface INotificationService
{
	Task AddNotificationAsync(AddNotificationDto addNotificationDto);

	Task EditNotificationAsync(EditNotificationDto editNotificationDto);

	Task<IEnumerable<GetNotificationListResponse>> GetNotificationsAsync(
		GetNotificationParams getNotificationParams);

	Task<GetSingleNotificationResponse> GetNotificationByIdAsync(int id);
	Task RemoveNotificationAsync(int notificationId);
	Task<IEnumerable<GetNotificationListResponse>> GetUserNotificationsAsync(BaseCenterDto baseCenterDto);
}
