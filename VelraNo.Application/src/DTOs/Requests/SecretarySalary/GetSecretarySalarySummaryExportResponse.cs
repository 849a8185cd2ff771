namespace VelraNo.Application.DTOs.Requests.SecretarySalary;

/// <summary>
/// Row shape for the secretaries' salary summary spreadsheet. Each Display name is the column
/// header for its property.
/// </summary>
public class GetSecretarySalarySummaryExportResponse
{
    [Display(Name = "نام منشی")]
    public string SecretaryFullName { get; set; }
    [Display(Name = "مبلغ خدمات")]
    public long ServiceCost { get; set; }
    [Display(Name = "سهم منشی")]
    public decimal SecretaryShareAmount { get; set; }
    [Display(Name = "مزایا")]
    public decimal Benefits { get; set; }
    [Display(Name = "کارکرد ماهانه")]
    public long MonthlyWork { get; set; }
    [Display(Name = "کسورات")]
    public long Deductions { get; set; }
    [Display(Name = "سهم مرکز")]
    public long CenterShareAmount { get; set; }
    [Display(Name = "تعداد پذیرش")]
    public int ReceptionCount { get; set; }
    [Display(Name = "تعداد بیمار")]
    public int PatientCount { get; set; }
}
