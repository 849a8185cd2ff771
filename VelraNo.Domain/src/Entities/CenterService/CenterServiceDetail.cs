using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities.CenterService;

/// <summary>
/// Pricing and insurance shares of one service in one clinic or office, optionally tied to a fund
/// and a contract.
/// </summary>
public class CenterServiceDetail : BaseCenterEntity
{
    public ServiceDetail ServiceDetail { get; set; }
    [ForeignKey(nameof(ServiceDetail))]
    public int ServiceDetailId { get; set; }

    public InsuranceFunds InsuranceFunds { get; set; }
    [ForeignKey(nameof(InsuranceFunds))]
    public int? InsuranceFundsId { get; set; }

    /// <summary>
    /// (هزینه خدمت (قائم مقام
    /// </summary>
    public long ServiceCost { get; set; }

    /// <summary>
    /// سهم بیمه
    /// </summary>
    public float InsurancePercent { get; set; }

    /// <summary>
    /// سهم بیمار
    /// </summary>
    public float PatientPercent { get; set; }

    /// <summary>
    ///مبلغ ثابت بیمه
    /// </summary>
    public long InsuranceFixedAmount { get; set; }

    /// <summary>
    /// سقف پرداخت بیمه
    /// </summary>
    public long InsurancePaymentCeiling { get; set; }

    /// <summary>
    /// روش پرداخت
    /// </summary>
    public ComputingDoctorServiceAmountType PaymentMethod { get; set; }

    /// <summary>
    /// هزینه جدید، در صورت تعریف هزینه جدید موعد آغاز در دسترس مدیریت مراکز خواهد بود
    /// </summary>
    public int? NewServiceCost { get; set; }

    /// <summary>
    /// هزینه جدید، در صورت تعریف هزینه جدید موعد آغاز در دسترس مدیریت مراکز خواهد بود
    /// </summary>
    public DateTime? NewServiceCostStartDate { get; set; }
    /// <summary>
    /// Nullable; null means no discount percent is stored for this service.
    /// </summary>
    public int? DiscountPercent { get; set; }

    /// <summary>
    /// K فنی
    /// </summary>
    [Range(1, int.MaxValue)]
    public int? TechnicalK { get; set; }

    /// <summary>
    /// K حرفه ای
    /// </summary>
    [Range(1, int.MaxValue)]
    public int? ProfessionalK { get; set; }

    /// <summary>
    /// استفاده از تعرفه به صورت K
    /// </summary>
    public bool UseK { get; set; }

    public InsuranceContract InsuranceContract { get; set; }

    public int? InsuranceContractId { get; set; }

    /// <summary>
    ///هزینه طرح درمان
    /// </summary>
    public long? DiffPrice { get; set; }

    /// <summary>
    /// مبلغ فیدبک برند خدمات پس از درمان
    /// </summary>
    public long FeedBackAmount { get; set; }

    /// <summary>
    /// قابل تغییر بودن قیمت نوبت ها، فعال باشد ویزیت این خدمت قابل ویرایش خواهد بود
    /// </summary>
    public bool ChangeablePrice { get; set; }

    /// <summary>
    /// توضيحات تجويز خدمت در قسمت تخصيص خدمات در مرکز
    /// </summary>
    public string Comment { get; set; }

    /// <summary>
    /// مدت زمان ارائه خدمت به دقیقه
    /// </summary>
    public int DeliveryDurationInMinutes { get; set; }


    /// <summary>
    /// Stored K cost amounts, held next to the K counts above.
    /// </summary>
    public long TechnicalKCost { get; set; }
    public long ProfessionalKCost { get; set; }
    public long AnesthesiologistKCost { get; set; }
    public long DentalKCost { get; set; }

    /// <summary>
    /// تفاوت قیمت
    /// </summary>
    public long RoundingOffset { get; set; }

    /// <summary>
    /// آیا این خدمت فرمول مخصوص بیمه دارد
    /// </summary>
    public bool HasFormula { get; set; }

    /// <summary>
    /// آیا این خدمت سوال دارد
    /// </summary>
    public bool HasQuestionnaire { get; set; }

    /// <summary>
    /// خدمات فرعی
    /// </summary>
    public bool AutoAddAsChild { get; set; }
    
    /// <summary>
    /// Materials, done services, temp services, teeth rules and report groups that point back to
    /// this service.
    /// </summary>
    public ICollection<CenterServiceMaterial> CenterServiceMaterials { get; set; }
    public ICollection<DoneService> DoneServices { get; set; }
    public ICollection<TreatmentPeriodTempService> TreatmentPeriodTempServices { get; set; }
    public ICollection<CenterServiceDetailTeeth> Teeth { get; set; }
    public ICollection<ReportServiceGroupService> ReportServiceGroupServices { get; set; }
    /// <summary>
    /// True only when the service detail and its steps are loaded and at least one step exists; an
    /// unloaded navigation gives false.
    /// </summary>
    public bool HasServiceDetailStep()
    {
        return ServiceDetail?.Steps?.Any() == true;
    }
}
