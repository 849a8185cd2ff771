/*
 * One service line performed under a reception. It holds the line's cost split into discounts,
 * insurance shares and the patient share, an optional tooth position, grab and delivery marks, lab
 * result and approval fields, and many child collections. IsFixed and CalculateDoctorCost derive
 * figures from the stored amounts and the loaded staff rows. IsResultOutOfRange, ValidateResult
 * and GetResult check and format a lab result against the loaded ServiceDetail's normal range and
 * result type.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Shared.AppEnums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities;

public class DoneService : BaseEntity
{
    public int ReceptionId { get; set; }
    public long ServiceCost { get; set; }
    public long UnitCost { get; set; }
    public long Discount { get; set; }
    public long CenterDiscount { get; set; }
    public long ServiceDiscount { get; set; }
    public long InsuranceContractDiscount { get; set; }
    public long SupplementInsuranceContractDiscount{ get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long ServiceDiffPrice { get; set; }
    public long? DiffAmount { get; set; }
    public long PatientShare { get; set; }
    public int Count { get; set; }
    public string? Comment { get; set; }
    public bool UseCustomServiceCost { get; set; }
    /// <summary>
    /// Data-annotation checks limit ToothType to 1–3 and ToothLocation to 1–7; a null value passes
    /// both checks.
    /// </summary>
    [Range(1, 3)]
    public ToothType? ToothType { get; set; }
    [Range(1, 7)]
    public ToothLocation? ToothLocation { get; set; }
    /// <summary>
    /// Mapped to a one-character column, so a tooth number is a single char.
    /// </summary>
    [Column("ToothNumber", TypeName = "char(1)")]
    public char? ToothNumber { get; set; }
    public int? GrabbedBy { get; set; }
    public DateTime? GrabbedAt { get; set; }
    /// <summary>
    /// Computed on each read and not stored. It is true when ServiceCost equals the sum of
    /// PatientShare, both insurance shares, InsuranceContractDiscount, ServiceDiscount,
    /// CenterDiscount and Discount. Example: cost 1000 with patient 300, insurance 600 and Discount
    /// 100 (all else 0) gives true; cost 1010 gives false.
    /// </summary>
    [NotMapped]
    public bool IsFixed => ServiceCost == PatientShare + InsuranceShareAmount + SupplementInsuranceShareAmount + InsuranceContractDiscount + ServiceDiscount + CenterDiscount + Discount;
    /// <summary>
    /// Ties DeliveredBy to the Deliverer user, because the name does not match that navigation by
    /// convention.
    /// </summary>
    [ForeignKey(nameof(Deliverer))]
    public int? DeliveredBy { get; set; }
    public DateTime? DeliveredAt { get; set; }
    public long RoundingOffset { get; set; }
    public int? GeneralHealthInfoGroupId { get; set; }
    /// <summary>
    /// Kind of service and the amounts the reception voucher takes off the doctor's and the assistant's fee lines;
    /// nothing sets them yet, so they stay 0 and take nothing off.
    /// </summary>
    public int ServiceTypeId { get; set; }
    public long ServiceNetModifier { get; set; }
    public long AssistantHospitalFeeModifier { get; set; }
    /// <summary>
    /// A CooperationType value: how the staff member who did the service works with the center.
    /// </summary>
    public int CooperationTypeId { get; set; }

    #region Lab

    public DateTime? AnswerDate { get; set; }
    public LabTestStatus? StatusId { get; set; }
    public DateTime? StatusChangedAt { get; set; }

    /// <summary>
    /// Ties StatusChangerUserId to StatusChanger; ResultSubmitterUserId below is tied to
    /// ResultSubmitter the same way.
    /// </summary>
    [ForeignKey(nameof(StatusChanger))]
    public int? StatusChangerUserId { get; set; }

    [MaxLength(500)]
    public string? StatusComment { get; set; }
    /// <summary>
    /// The lab's abnormal flag for the sample, set with its result (a text result has no range to test).
    /// </summary>
    public bool IsAbnormal { get; set; }
    public decimal? NumericResult { get; set; }
    public string? ResultText { get; set; }

    [ForeignKey(nameof(ResultSubmitter))]
    public int? ResultSubmitterUserId { get; set; }
    public DateTime? ResultSubmittedAt { get; set; }
    public long DiscountAmountForInsurance { get; set; }

    public long DiscountAmountForSupplementInsurance { get; set; }
    public long? ApprovedInsuranceAmount { get; set; }

    public long? ApprovedSupplementInsuranceAmount { get; set; }

    [MaxLength(1000)]
    public string? ApprovedComment { get; set; }

    public decimal Score { get; set; }

    public long CouponDiscount { get; set; }
    public decimal CouponDiscountPercent { get; set; }
    #endregion



    #region Relations
    public Reception Reception { get; set; } = default!;

    [ForeignKey(nameof(CenterServiceDetail))]
    public int CenterServiceDetailId { get; set; }
    public CenterServiceDetail CenterServiceDetail { get; set; } = default!;

    /// <summary>
    /// Needed because TreatmentPeriodServiceId does not follow the navigation name
    /// TreatmentPeriodTimeService; null when there is no treatment-period link.
    /// </summary>
    [ForeignKey(nameof(TreatmentPeriodTimeService))]
    public int? TreatmentPeriodServiceId { get; set; }
    

    public TreatmentPeriodTimeService? TreatmentPeriodTimeService { get; set; }
    public User? ResultSubmitter { get; set; } 
    public User? StatusChanger { get; set; }

    /// <summary>
    /// These collections are null (default!) until EF loads them or a caller assigns them;
    /// CalculateDoctorCost copes with a null DoneServiceUsers.
    /// </summary>
    public ICollection<DoneServiceUsers> DoneServiceUsers { get; set; } = default!;
    public ICollection<UsedMaterial> UsedMaterials { get; set; } = default!;
    public ICollection<Gallery> Galleries { get; set; } = default!;
    public ICollection<DoneServiceUsedDevice> UsedDevices { get; set; } = default!;
    public ICollection<DoneServiceBodyOrgan> BodyOrgans { get; set; } = default!;
    public ICollection<PrescribedDrug> Drugs { get; set; } = default!;
    public List<GeneralHealthInformation> GeneralHealthInformation { get; set; } = default!;
    public List<DoneServiceStep> Steps { get; set; } = default!;
    public List<DoneServiceUserSettlement> UserSettlements { get; set; } = default!;
    public ICollection<ParaClinicReport> ParaClinicReports { get; set; } = default!;
    public User? Grabber { get; set; }
    public User? Deliverer { get; set; }
    public List<DoneServiceStatusLog> StatusLogs { get; set; } = default!;
    #endregion

    /// <summary>
    /// Returns true only when NumericResult has a value, the detail's MaxNormalValue is not 0, and
    /// the result lies outside the inclusive Min–Max range. Example: with min 4 and max 10, a
    /// result of 12 gives true, while 10 or 7 gives false. No numeric result gives false without
    /// touching the navigation; otherwise CenterServiceDetail.ServiceDetail must be loaded.
    /// </summary>
    public bool IsResultOutOfRange()
    {
        if (NumericResult.HasValue && CenterServiceDetail.ServiceDetail.MaxNormalValue != 0 && CenterServiceDetail.ServiceDetail.MaxNormalValue != 0)
        {
            if (NumericResult >= CenterServiceDetail.ServiceDetail.MinNormalValue && NumericResult <= CenterServiceDetail.ServiceDetail.MaxNormalValue)
                return false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads the result type through CenterServiceDetail.ServiceDetail, so an unloaded chain counts
    /// as no type and passes. A Number service refuses non-empty text, and a Text service refuses
    /// any numeric value. Every other case returns true with an empty message, and a refusal
    /// message names the service title.
    /// </summary>
    public (bool IsValid, string Message) ValidateResult(decimal? numericResult, string? resultText)
    {
        var resultType = CenterServiceDetail?.ServiceDetail?.ResultType;
        var saveTitle=CenterServiceDetail?.ServiceDetail?.Title;
        if (resultType == null)
            return (true, String.Empty);
        if (resultType == ServiceDetailResultType.Number && !string.IsNullOrEmpty(resultText))
            return (false, "ثبت جواب متنی برای خدمت " + saveTitle + " مجاز نمی باشد");

        if (resultType == ServiceDetailResultType.Text && numericResult.HasValue)
            return (false, "ثبت جواب عددی برای خدمت " + saveTitle + " مجاز نمی باشد");

        return (true, string.Empty);
    }

    /// <summary>
    /// Applies the same rules with the title and result type passed in, so it needs no loaded
    /// navigations.
    /// </summary>
    public static (bool IsValid, string Message) ValidateResult(decimal? numericResult, string? resultText,string title,ServiceDetailResultType? resultType)
    {
        if (resultType == null)
            return (true, String.Empty);
        if (resultType == ServiceDetailResultType.Number && !string.IsNullOrEmpty(resultText))
            return (false, "ثبت جواب متنی برای خدمت " +  title + " مجاز نمی باشد");

        if (resultType == ServiceDetailResultType.Text && numericResult.HasValue)
            return (false, "ثبت جواب عددی برای خدمت " + title + " مجاز نمی باشد");

        return (true, string.Empty);
    }

    /// <summary>
    /// A numeric result wins over text. "G29" prints the decimal without trailing zeros in the
    /// current culture, so 12.50 becomes 12.5. With neither value set it returns null.
    /// </summary>
    public string GetResult()
    {
        if (this.NumericResult != null)
            return this.NumericResult.Value.ToString("G29");
        return this.ResultText;
    }
    /// <summary>
    /// Package lines, drug lines, dental-chart lines and lines done on a product or service
    /// request, as the dynamic reports tell them apart.
    /// </summary>
    public bool IsPackage { get; set; }
    public int? PharmacyDrugId { get; set; }
    public int? ServicePriceChartId { get; set; }
    public int? ProductOrServiceRequestId { get; set; }

    /// <summary>
    /// The doctors' share of this line: the share amounts of its doctor users; none loaded or
    /// none worked out counts as 0.
    /// </summary>
    public long CalculateDoctorCost() => DoneServiceUsers?.Where(u => u.DoctorId != null).Sum(u => u.UserShareAmount ?? 0) ?? 0;
}
