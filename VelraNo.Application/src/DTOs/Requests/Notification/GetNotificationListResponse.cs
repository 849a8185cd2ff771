/*
 * List row of a notification: id, title, date window and public flag, without type or text.
 */
namespace VelraNo.Application.DTOs.Requests.Notification;

public class GetNotificationListResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public DateTime BeginningDate { get; set; }
    public DateTime EndingDate { get; set; }
    public bool IsPublic { get; set; }
}
