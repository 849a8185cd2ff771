namespace VelraNo.Application.DTOs.Requests.Notification;

public class GetSingleNotificationResponse
{
}
