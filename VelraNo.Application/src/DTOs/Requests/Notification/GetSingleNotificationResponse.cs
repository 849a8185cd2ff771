/*
 * A list row extended with the notification's type, full text and creation time.
 */
namespace VelraNo.Application.DTOs.Requests.Notification;

public class GetSingleNotificationResponse : GetNotificationListResponse
{
    public CenterNotificationType Type { get; set; }
    public string Text { get; set; }
    public DateTime CreateDate { get; set; }
}
