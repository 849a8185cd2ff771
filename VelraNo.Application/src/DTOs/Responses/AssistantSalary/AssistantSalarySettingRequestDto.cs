/*
 * Wraps a list of assistant salary setting updates sent as one request.
 */
namespace VelraNo.Application.DTOs.Responses.AssistantSalary;

public class AssistantSalarySettingRequestDto
{
    public List<UpdateAssistantSalarySettingDto> Data { get; set; }
}
