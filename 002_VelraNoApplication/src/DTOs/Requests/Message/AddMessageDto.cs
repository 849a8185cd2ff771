namespace VelraNo.Application.DTOs.Requests.Message;

public class AddMessageDto
{
}
