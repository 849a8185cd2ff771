/*
 * IsPublic is nullable, so a request may leave it unset.
 */
namespace VelraNo.Application.DTOs.Requests.Notification;

public class GetNotificationParams
{
    public bool? IsPublic { get; set; }
}
