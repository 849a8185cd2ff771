namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

/// <summary>
/// Row shape for the doctor's salary summary spreadsheet. Each Display name is the column
/// header for its property.
/// </summary>
public class GetDoctorSalarySummaryExportResponse
{
    [Display(Name = "نام بیمار")]
    public string PatientFullName { get; set; }
    [Display(Name = "تاریخ پذیرش")]
    public DateTime ReceptionDate { get; set; }
    [Display(Name = "خدمت")]
    public string Title { get; set; }
    [Display(Name = "مبلغ خدمت")]
    public long ServiceCost { get; set; }
    [Display(Name = "تعداد")]
    public int Count { get; set; }
    [Display(Name = "تخفیف")]
    public long TotalDiscount { get; set; }
    [Display(Name = "درصد سهم")]
    public decimal? SharePercent { get; set; }
    [Display(Name = "مبلغ تعطیلی")]
    public long HolidayAmount { get; set; }
    [Display(Name = "سهم پزشک")]
    public long? DoctorShare { get; set; }
}
