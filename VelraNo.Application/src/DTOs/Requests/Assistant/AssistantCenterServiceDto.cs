using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.Assistant;

/// <summary>
/// An assistant's share for one service detail: the default percent or amount, the holiday and
/// shift overrides, and the calculation basis (100 when none is sent).
/// </summary>
public class AssistantCenterServiceDto
{
    public int ServiceDetailId { get; set; }
    public CenterServicePaymentMethodForProvider PaymentMethod { get; set; }
    public decimal? AssistantFinancialPercent { get; set; }
    public long? AssistantFinancialAmount { get; set; }
    public int? HolidayAssistantFinancialPercent { get; set; }
    public long? HolidayAssistantFinancialAmount { get; set; }
    public int? MorningAssistantFinancialPercent { get; set; }
    public long? MorningAssistantFinancialAmount { get; set; }
    public int? EveningAssistantFinancialPercent { get; set; }
    public long? EveningAssistantFinancialAmount { get; set; }
    public int? NightAssistantFinancialPercent { get; set; }
    public long? NightAssistantFinancialAmount { get; set; }
    public decimal? CalculationBasisPercent { get; set; }
}
