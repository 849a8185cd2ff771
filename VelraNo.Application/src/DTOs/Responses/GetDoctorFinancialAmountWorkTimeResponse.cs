/*
 * Carries a doctor's financial report as a list of service rows, plus a flat row type for its
 * Excel export. Each report row holds the service's count, cost, center and doctor shares,
 * insurance and supplementary insurance amounts, three discounts and four optional K coefficients.
 * The export row keeps a subset: it has the single Discount and no coefficients, ids, or service
 * and center discounts.
 */
namespace VelraNo.Application.DTOs.Responses;

/// <summary>
/// A doctor's financial report: one row per service with the doctor's and the center's shares.
/// </summary>
public class GetDoctorFinancialAmountWorkTimeResponse
{
    /// <summary>
    /// Starts as an empty list, so a report with no services has zero rows rather than null.
    /// </summary>
    public List<DoctorFinancialAmountServiceResponseDto> Services { get; set; } = new();
}

public class DoctorFinancialAmountServiceResponseDto
{
    public string ServiceName { get; set; }
    public long CenterAmount { get; set; }
    public long DoctorAmount { get; set; }
    public long ServiceCost { get; set; }
    public double? ProfessionalKCoefficient { get; set; }
    public double? TechnicalKCoefficient { get; set; }
    public double? AnesthesiologistKCoefficient { get; set; }
    public double? DentalKCoefficient { get; set; }
    public int Count { get; set; }
    public int CenterServiceId { get; set; }
    public long InsuranceAmount { get; set; }
    public long SupplementInsuranceAmount { get; set; }
    public long Discount { get; set; }
    public long ServiceDiscount { get; set; }
    public long CenterDiscount { get; set; }
}

/// <summary>
/// One row of the doctor financial report's Excel export.
/// </summary>
public class GetDoctorFinancialAmountExportToExcelResponseDto
{
    /// <summary>
    /// Each field carries a Display name as its label.
    /// </summary>
    [Display(Name = "خدمت")] public string ServiceName { get; set; }
    [Display(Name = "تعداد")] public int Count { get; set; }
    [Display(Name = "مبلغ خدمات")] public long ServiceCost { get; set; }
    [Display(Name = "سهم مرکز")] public long CenterAmount { get; set; }
    [Display(Name = "سهم پزشک")] public long DoctorAmount { get; set; }
    [Display(Name = "سهم بیمه")] public long InsuranceAmount { get; set; }
    [Display(Name = "سهم بیمه تکمیلی")] public long SupplementInsuranceAmount { get; set; }
    [Display(Name = "تخفیف")] public long Discount { get; set; }
}
