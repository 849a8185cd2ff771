/*
 * Sets, per center, what a doctor receives for one service detail: a general percent or amount,
 * separate holiday, morning, evening and night percent/amount pairs, a calculation-basis percent
 * and a payment method.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class DoctorCenterService : BaseCenterEntity
{
    public int DoctorId { get; set; }
    [ForeignKey("ServiceDetail")]
    public int ServiceDetailId { get; set; }
    public Doctor Doctor { get; set; }
    /// <summary>
    /// Every percent here carries Range(0,100) validation. This general percent is decimal while
    /// the shift percents are int, so only this one and CalculationBasisPercent can hold fractions
    /// such as 12.5.
    /// </summary>
    [Range(0,100)]
    public decimal? DoctorFinancialPercent { get; set; }
    /// <summary>
    /// Each percent has a parallel nullable fixed amount stored as a long, so either value, both or
    /// neither can be present.
    /// </summary>
    public long? DoctorFinancialAmount { get; set; }
    [Range(0,100)]
    public int? HolidayDoctorFinancialPercent { get; set; }
    public long? HolidayDoctorFinancialAmount { get; set; }

    [Range(0,100)]
    public int? MorningDoctorFinancialPercent { get; set; }
    public long? MorningDoctorFinancialAmount { get; set; }
    [Range(0,100)]
    public int? EveningDoctorFinancialPercent { get; set; }
    public long? EveningDoctorFinancialAmount { get; set; }
    [Range(0,100)]
    public int? NightDoctorFinancialPercent { get; set; }
    public long? NightDoctorFinancialAmount { get; set; }

    /// <summary>
    /// درصد خدمات ارائه شده در مبلغ هر نسخه محاسبه میشود
    /// </summary>
    [Range(0,100)]
    public decimal CalculationBasisPercent { get; set; }
    /// <summary>
    /// The payment method is non-nullable, so every row has one, defaulting to the enum's zero
    /// value.
    /// </summary>
    public CenterServicePaymentMethodForProvider PaymentMethod { get; set; }
    /// <summary>
    /// The service's "shaff kharid" (transparent purchase) code entered for this doctor; optional.
    /// </summary>
    public string? ShaffKharidCode { get; set; }
    public ServiceDetail ServiceDetail { get; set; }
    public ICollection<AutoAddDoctorCenterService> AutoAddDoctorCenterServices { get; set; }
}
