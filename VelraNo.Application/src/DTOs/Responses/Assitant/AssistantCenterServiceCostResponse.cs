namespace VelraNo.Application.DTOs.Responses.Assitant;

/// <summary>
/// The assistant's share of one service for one shift (or the default one): amount or percent and
/// the calculation basis.
/// </summary>
public class AssistantCenterServiceCostResponse
{
    public int Id { get; set; }
    public int ServiceDetailId { get; set; }
    public long? AssistantFinancialAmount { get; set; }
    public decimal? AssistantFinancialPercent { get; set; }
    public decimal CalculationBasisPercent { get; set; }
}
