using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.DoctorSalary;

/// <summary>
/// A done service with the doctor's share settings of it (as DoctorCenterService holds them) and the amounts worked out from them.
/// </summary>
public class DoctorFinancialAmountService
{
    public string ServiceName { get; set; }
    public long ServiceCost { get; set; }
    public int CenterServiceId { get; set; }
    public int Count { get; set; }
    public CenterServicePaymentMethodForProvider PaymentMethod { get; set; }
    public decimal? DoctorFinancialPercent { get; set; }
    public long? DoctorFinancialAmount { get; set; }
    public long? HolidayDoctorFinancialAmount { get; set; }
    public int? HolidayDoctorFinancialPercent { get; set; }
    public long DoctorDiscount { get; set; }
    public long DoctorCalculatedServiceAmount { get; set; }
    public long DoctorHolidayCalculatedAmount { get; set; }
    public long DoctorFinalAmount { get; set; }
    public long CenterShareAmount { get; set; }
}
