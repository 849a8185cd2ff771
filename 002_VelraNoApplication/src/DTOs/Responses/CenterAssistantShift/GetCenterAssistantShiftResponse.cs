namespace VelraNo.Application.DTOs.Responses.CenterAssistantShift;

public class GetCenterAssistantShiftResponse
{
}
