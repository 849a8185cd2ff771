/*
 * A flat row for exporting calculated contract services, with a Persian Display name on every
 * property as its label; it adds the national code, insurance percent, payment ceiling and
 * feedback amount to the calculation fields.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.InsuranceContract;

public class CalculateInsuranceContractServiceResponseExportToExcel
{
    [Display(Name = "کد خدمت")]
    public int ServiceDetailId { get; set; }
    [Display(Name = "کد ملی خدمت")]
    public string? ServiceDetailNationalCode { get; set; }
    [Display(Name = "نام  خدمت")]
    public string ServiceName { get; set; }
    [Display(Name = "قابل پرداخت")]
    public long Payable { get; set; }
    [Display(Name = "مبلغ تعرفه اصلی")]
    public long ServiceCost { get; set; }
    /// <summary>
    /// Nullable, unlike most amounts here, so a row can lack a difference price; DiffAmount is
    /// nullable for the same reason.
    /// </summary>
    [Display(Name = "مبلغ تعرفه مابه التفاوت")]
    public long? DiffPrice { get; set; }
    [Display(Name = "درصد سهم بیمه")]
    public float InsurancePercent { get; set; }
    [Display(Name = "سقف پرداخت")]
    public long InsurancePaymentCeiling { get; set; }
    [Display(Name = "مبلغ پسخوراند")]
    public long FeedBackAmount { get; set; }
    [Display(Name = " سهم بیمه")]
    public long InsuranceShare { get; set; }
    [Display(Name = " سهم بیمار")]
    public long PatientShare { get; set; }
    [Display(Name = " مابه التفاوت")]
    public long? DiffAmount { get; set; }
    [Display(Name = "مبلغ تخفیف")]
    public long DiscountAmount { get; set; }
}
