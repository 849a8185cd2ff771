/*
 * New share of the assistant center service with this Id: percent or amount, holiday percent or
 * amount, payment method and calculation basis percent.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.Assistant;

public class UpdateAssistantCenterServiceDto
{
    public int Id { get; set; }
    public decimal? AssistantFinancialPercent { get; set; }
    public long? AssistantFinancialAmount { get; set; }
    public int? HolidayDoctorFinancialPercent { get; set; }
    public long? HolidayDoctorFinancialAmount { get; set; }
    public CenterServicePaymentMethodForProvider PaymentMethod { get; set; }
    public decimal? CalculationBasisPercent { get; set; }
}
