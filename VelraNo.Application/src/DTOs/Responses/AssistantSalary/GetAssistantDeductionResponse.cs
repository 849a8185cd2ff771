namespace VelraNo.Application.DTOs.Responses.AssistantSalary;

/// <summary>
/// One deduction of a salary setting month: a fixed amount or a percent of the benefits.
/// </summary>
public class GetAssistantDeductionResponse
{
    public int DeductionId { get; set; }
    public float DeductionPercent { get; set; }
    public long DeductionAmount { get; set; }
}
