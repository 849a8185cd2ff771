namespace VelraNo.Application.DTOs.Responses.Message;

public class GetMessagesResponse
{
}
