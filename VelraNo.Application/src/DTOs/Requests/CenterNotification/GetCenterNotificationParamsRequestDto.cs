/*
 * Query filter for center notifications by public flag; it is nullable, so it can be left out.
 */
namespace VelraNo.Application.DTOs.Requests.CenterNotification
{
    public class GetCenterNotificationParamsRequestDto
    {          
        public bool? IsPublic { get; set; }
    }
}
