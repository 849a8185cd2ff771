using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities.AccountingObjects;

/// <summary>
/// Insurance and supplementary insurance shares for one material in one center.
/// </summary>
public class MaterialInsuranceAmount : BaseCenterEntity
{
    /// <summary>
    ///  آیتم حسابداری نوع ماده
    /// </summary>
    public int MaterialId { get; set; }
    /// <summary>
    /// بیمه
    /// </summary>
    public int InsuranceId { get; set; }
    /// <summary>
    /// سهم بيمه از خدمات
    /// </summary>
    public float InsurancePercent { get; set; }

    /// <summary>
    ///سقف پرداخت بيمه
    /// </summary>
    public long InsurancePaymentCeiling { get; set; }

    /// <summary>
    ///مبلغ ثابت بيمه
    /// </summary>
    public long InsuranceFixedAmount { get; set; }

    /// <summary>
    ///روش پرداخت بيمه
    /// </summary>
    public ComputingDoctorServiceAmountType PaymentMethod { get; set; }

    /// <summary>
    /// Nullable; with no supplementary insurance, the supplementary fields that follow have no
    /// insurer behind them.
    /// </summary>
    [ForeignKey(nameof(SupplementInsurance))]
    public int? SupplementInsuranceId { get; set; }

    /// <summary>
    /// سهم بيمه تکميلي از خدمات
    /// </summary>
    public float SupplementInsurancePercent { get; set; }

    /// <summary>
    /// سقف پرداخت بيمه تکميلي
    /// </summary>
    public long SupplementInsurancePaymentCeiling { get; set; }

    /// <summary>
    /// مبلغ ثابت بيمه تکميلي
    /// </summary>
    public long SupplementInsuranceFixedAmount { get; set; }

    /// <summary>
    ///روش پرداخت بيمه تکميلي
    /// </summary>
    public ComputingDoctorServiceAmountType? SupplementInsurancePaymentMethod { get; set; }

    /// <summary>
    /// شرح
    /// </summary>
    [MaxLength(500)]
    public string? Comment { get; set; }
    public Material Material { get; set; }
    public Insurance Insurance { get; set; }
    public SupplementaryInsurance SupplementInsurance { get; set; }
    public ICollection<CenterServiceMaterial> CenterServiceMaterials { get; set; }
    public ICollection<UsedMaterial>? UsedMaterials { get; set; }
    public ICollection<SaleFactorDetail>? SaleFactorDetails { get; set; }
}
