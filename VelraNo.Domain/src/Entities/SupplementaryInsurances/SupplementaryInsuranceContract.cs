using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.SupplementaryInsurances;
/// <summary>
/// Contract with one insurer over a date range. It is priced from MainCenterTariff and carries
/// per-service terms in Services.
/// </summary>
public class SupplementaryInsuranceContract : BaseCenterEntity
{
    [MaxLength(200)]
    public string Title { get; set; }
    public int SupplementaryInsuranceId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }

    public int MainCenterTariffId { get; set; }
    public CenterTariff MainCenterTariff { get; set; }

    [MaxLength(500)]
    public string Comment { get; set; }
    /// <summary>
    /// قرارداد مانده سقف
    /// قرارداد دستی
    /// قرارداد معمولی
    /// </summary>
    public SupplementaryInsuranceContractType CalculationType { get; set; }
    /// <summary>
    /// خدمات بیمه گر
    /// تخفیف با درصد
    /// </summary>
    public SupplementInsuranceCalculationOrderType CalculationOrderType { get; set; }

    public bool UnlimitedPayment { get; set; }

    /// <summary>
    /// Limited to 0–100 only where data annotations are validated. Null means no percentage
    /// discount.
    /// </summary>
    [Range(0, 100)]
    public int? DiscountPercent { get; set; }

    [Range(0, int.MaxValue)]
    public long? DiscountAmount { get; set; }

    /// <summary>
    /// این فیلد زمانی استفاده می شود که قرارداد بیمه 
    /// از قرارداد نوع بیمه پایه استفاده کرده باشد
    /// </summary>
    [Range(0, 100)]
    public int DiscountPercentForSupplementInsurance { get; set; }
    public int? PatientGroupId { get; set; }
    /// <summary>
    /// Computed from local time on every read, not stored. With an EndDate of midnight, the
    /// contract counts as expired from that midnight onward.
    /// </summary>
    public bool IsExpired => DateTime.Now > EndDate;
    /// <summary>
    /// A stored flag that is independent of IsExpired, so a contract can be active and expired at
    /// the same time.
    /// </summary>
    public bool IsActive { get; set; }
    public PatientGroup? PatientGroup { get; set; }
    public SupplementaryInsurance SupplementaryInsurance { get; set; }
    public ICollection<SupplementaryInsuranceContractService> Services { get; set; }
    public ICollection<Reception> Receptions { get; set; }
}

/// <summary>
/// Terms for one service within one contract: percentage, ceiling, fixed amount and price.
/// </summary>
public class SupplementaryInsuranceContractService : BaseEntity
{
    /// <summary>
    /// شناسه خدمت انتخاب شده
    /// </summary>
    public int ServiceDetailId { get; set; }
    /// <summary>
    /// درصد بیمه تکمیلی مماس با مبلغ خدمت
    /// </summary>
    [Range(0, 100)]
    public int? SupplementInsurancePercent { get; set; }

    /// <summary>
    /// سقف قابل پرداخت بیمه مکمل
    /// </summary>
    [Range(0, long.MaxValue)]
    public long? SupplementInsurancePaymentCeiling { get; set; }

    /// <summary>
    /// مبلغ ثابت بیمه مکمل
    /// حتی اگر این مبلغ از مبلغ خدمت یا مازاد آن بیشتر باشد
    /// فقط مبلغ خدمت و یا مازاد از آن کسر می گردد
    /// </summary>
    [Range(0, long.MaxValue)]
    public long? SupplementInsuranceFixedAmount { get; set; }
    public int SupplementaryInsuranceContractId { get; set; }
    /// <summary>
    /// Plain long with no range check, unlike the optional amounts above.
    /// </summary>
    public long Price { get; set; }
    public ServiceDetail ServiceDetail { get; set; }
    public SupplementaryInsuranceContract SupplementaryInsuranceContract { get; set; }
}
