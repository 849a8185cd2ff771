namespace VelraNo.Application.DTOs.Responses.AssistantSalary;

/// <summary>
/// Row shape for the assistants' salary summary spreadsheet. Each Display name is the column
/// header for its property.
/// </summary>
public class GetAssistantSalarySummaryExportResponse
{
    [Display(Name = "نام دستیار")]
    public string AssistantFullName { get; set; }
    [Display(Name = "مبلغ خدمات")]
    public long ServiceCost { get; set; }
    [Display(Name = "تخفیف دستیار")]
    public long AssistantDiscount { get; set; }
    [Display(Name = "سهم دستیار")]
    public long AssistantShareAmount { get; set; }
    [Display(Name = "مزایا")]
    public long Benefits { get; set; }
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
