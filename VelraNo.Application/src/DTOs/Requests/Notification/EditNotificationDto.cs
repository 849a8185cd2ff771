/*
 * Every add field plus Id, which picks the notification to change.
 */
namespace VelraNo.Application.DTOs.Requests.Notification;

public class EditNotificationDto : AddNotificationDto
{
    public int Id { get; set; }
}
