namespace VelraNo.Application.DTOs.Requests.AssistantBank;

public class GetAssistantBanksDto
{
}
