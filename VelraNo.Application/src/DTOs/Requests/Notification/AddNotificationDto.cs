/*
 * A notification of a given type with title, text, a public flag and a BeginningDate to EndingDate
 * window.
 */
namespace VelraNo.Application.DTOs.Requests.Notification;

public class AddNotificationDto
{
    public CenterNotificationType Type { get; set; }
    public string Title { get; set; }
    public string Text { get; set; }
    public DateTime BeginningDate { get; set; }
    public DateTime EndingDate { get; set; }
    public bool IsPublic { get; set; }
}
