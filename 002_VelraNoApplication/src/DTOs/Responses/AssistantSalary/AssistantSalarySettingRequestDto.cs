namespace VelraNo.Application.DTOs.Responses.AssistantSalary;

public class AssistantSalarySettingRequestDto
{
    public byte[] Data { get; set; }
}
