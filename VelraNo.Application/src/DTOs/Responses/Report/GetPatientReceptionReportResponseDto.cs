namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// The patients' reception report: one row per patient with their receptions, payments and discounts.
/// </summary>
public class GetPatientReceptionReportResponseDto
{
    public List<GetPatientReceptionReportResponseDetailsDto> Data { get; set; } = new();
}

public class GetPatientReceptionReportResponseDetailsDto
{
    public string PatientFullName { get; set; }
    public long ReceptionPayments { get; set; }
    public long CenterDiscount { get; set; }
    public long DoctorDiscount { get; set; }
    public int WithoutInsuranceCount { get; set; }
    public int WithInsuranceCount { get; set; }
    public int ReceptionCount { get; set; }
}

/// <summary>
/// One row of the patients' reception report's Excel export.
/// </summary>
public class GetPatientReceptionReportResponseExportDto
{
    [Display(Name = "بیمار")] public string PatientFullName { get; set; }
    [Display(Name = "تعداد پذیرش")] public int ReceptionCount { get; set; }
    [Display(Name = "با بیمه")] public int WithInsuranceCount { get; set; }
    [Display(Name = "بدون بیمه")] public int WithoutInsuranceCount { get; set; }
    [Display(Name = "پرداختی")] public long ReceptionPayments { get; set; }
    [Display(Name = "تخفیف مرکز")] public long CenterDiscount { get; set; }
    [Display(Name = "تخفیف پزشک")] public long DoctorDiscount { get; set; }
}
