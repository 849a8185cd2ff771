namespace VelraNo.Application.DTOs.Responses.AssistantSalary;

public class GetAssistantSurplusageResponse
{
}
