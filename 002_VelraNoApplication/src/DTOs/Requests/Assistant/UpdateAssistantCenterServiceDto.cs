namespace VelraNo.Application.DTOs.Requests.Assistant;

public class UpdateAssistantCenterServiceDto
{
    public int Id { get; set; }
    public decimal? AssistantFinancialPercent { get; set; }
    public long? AssistantFinancialAmount { get; set; }
    public int? HolidayDoctorFinancialPercent { get; set; }
    public long? HolidayDoctorFinancialAmount { get; set; }
    public string PaymentMethod { get; set; }
    public decimal CalculationBasisPercent { get; set; }
}
