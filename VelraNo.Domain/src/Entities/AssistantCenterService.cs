/*
 * Links an assistant user to a service detail within a center. It holds a default share and
 * holiday, morning, evening and night shares, each as a percent or a fixed amount. It also holds a
 * provider payment method and a calculation basis percent.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class AssistantCenterService : BaseCenterEntity
{
    /// <summary>
    /// کد کاربر 
    /// </summary>
    [ForeignKey(nameof(Assistant))]
    public int AssistantId { get; set; }

    /// <summary>
    /// FK on ServiceDetail
    /// </summary>
    [ForeignKey(nameof(ServiceDetail))]
    public int ServiceDetailId { get; set; }

    /// <summary>
    /// درصد پیش فرض
    /// </summary>
    [Range(0, 100)]
    public decimal? AssistantFinancialPercent { get; set; }

    /// <summary>
    /// سهم دستی دستیار
    /// </summary>
    public long? AssistantFinancialAmount { get; set; }

    /// <summary>
    /// The holiday and shift percentages are whole ints, while the default percent is a decimal.
    /// Range is checked by data-annotation validation and does not change the column type.
    /// </summary>
    [Range(0, 100)]
    public int? HolidayAssistantFinancialPercent { get; set; }
    public long? HolidayAssistantFinancialAmount { get; set; }

    [Range(0, 100)]
    public int? MorningAssistantFinancialPercent { get; set; }
    public long? MorningAssistantFinancialAmount { get; set; }

    [Range(0, 100)]
    public int? EveningAssistantFinancialPercent { get; set; }
    public long? EveningAssistantFinancialAmount { get; set; }

    [Range(0, 100)]
    public int? NightAssistantFinancialPercent { get; set; }
    public long? NightAssistantFinancialAmount { get; set; }

    /// <summary>
    /// This is non-nullable, so an unset value is the enum's zero value.
    /// </summary>
    public CenterServicePaymentMethodForProvider PaymentMethod { get; set; }

    /// <summary>
    /// مبنای محاسبه 0 تا 100
    /// </summary>
    public decimal CalculationBasisPercent { get; set; }

    /// <summary>
    /// These are the navigations that the ForeignKey attributes on AssistantId and ServiceDetailId
    /// are bound to.
    /// </summary>
    public ServiceDetail ServiceDetail { get; set; }
    public User Assistant { get; set; }
}
