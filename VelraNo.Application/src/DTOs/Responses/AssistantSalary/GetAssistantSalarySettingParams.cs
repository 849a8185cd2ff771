/*
 * Names one assistant and the year and month whose salary settings are wanted.
 */
namespace VelraNo.Application.DTOs.Responses.AssistantSalary;

public class GetAssistantSalarySettingParams
{
    public int AssistantId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
}
