using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.CenterService;

/// <summary>
/// Insurance agreement of a center; it must name a main tariff, while the without-insurance and
/// difference tariffs are optional.
/// </summary>
public class InsuranceContract : BaseCenterEntity
{
    public Insurance Insurance { get; set; }
    public int? InsuranceId { get; set; }
    public InsuranceFunds InsuranceFund { get; set; }
    public int? InsuranceFundId { get; set; }

    /// <summary>
    /// تاریخ شروع قرارداد
    /// </summary>
    public DateTime StartDate { get; set; }

    /// <summary>
    /// تاریخ پایان قرارداد
    /// </summary>
    public DateTime EndDate { get; set; }

    /// <summary>
    /// ساعت شروع قرارداد
    /// </summary>
    public TimeSpan? FromTime { get; set; }

    /// <summary>
    /// ساعت پایان قرارداد
    /// </summary>
    public TimeSpan? ToTime { get; set; }

    public CenterTariff MainCenterTariff { get; set; }
    /// <summary>
    /// Not nullable, so every contract needs a main tariff.
    /// </summary>
    public int MainCenterTariffId { get; set; }
    public CenterTariff WithoutInsuranceCenterTariff { get; set; }
    public int? WithoutInsuranceCenterTariffId { get; set; }
    public CenterTariff DiffCenterTariff { get; set; }
    public int? DiffCenterTariffId { get; set; }
    public PatientGroup PatientGroup { get; set; }
    public int? PatientGroupId { get; set; }

    /// <summary>
    /// توضيجات بخش قرارداد بيمه
    /// </summary>
    [MaxLength(500)]
    public string Comment { get; set; }
    public ICollection<CenterServiceDetail> Services { get; set; }
    public ICollection<Reception> Receptions { get; set; }
    public ICollection<TreatmentPeriod> TreatmentPeriods { get; set; }
    /// <summary>
    /// New contracts start as Insurance unless the type is set.
    /// </summary>
    public InsuranceContractType ContractType { get; set; } = InsuranceContractType.Insurance;

    /// <summary>
    /// درصد تخفیف روی کل نوبت
    /// </summary>
    [Range(0, 100)]
    public int? DiscountPercent { get; set; }

    /// <summary>
    /// مبلغ تخفیف روی کل نوبت
    /// </summary>
    [Range(0, int.MaxValue)]
    public long? DiscountAmount { get; set; }
    [MaxLength(200)]
    public string Title { get; set; }

    /// <summary>
    /// درصد تخفیف روی سهم بیمه
    /// </summary>
    [Range(0, 100)]
    public int DiscountPercentForInsurance { get; set; }
    /// <summary>
    /// Sort order among contracts.
    /// </summary>
    public int Order { get; set; }

    /// <summary>
    /// Date-only check, so the contract stays in date through the whole of its end day.
    /// </summary>
    public bool IsExpired => DateTime.Now.Date > EndDate.Date;
    public bool IsActive { get; set; }
}
