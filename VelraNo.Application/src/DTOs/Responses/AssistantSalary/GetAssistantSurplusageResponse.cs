namespace VelraNo.Application.DTOs.Responses.AssistantSalary;

/// <summary>
/// One surplusage of a salary setting month: a fixed amount or a percent.
/// </summary>
public class GetAssistantSurplusageResponse
{
    public int SurplusageId { get; set; }
    public float SurplusagePercent { get; set; }
    public long SurplusageAmount { get; set; }
}
