namespace VelraNo.Application.DTOs.Responses.CenterNotification;

public class GetCenterNotificationResponseDto
{
}
