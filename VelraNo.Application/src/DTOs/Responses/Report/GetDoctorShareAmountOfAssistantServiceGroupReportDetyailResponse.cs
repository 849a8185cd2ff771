namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// One service's row of the doctor's share of the assistants' services: totals of the done
/// services and the doctor's amount (null when no share is set for it). Display names are the
/// spreadsheet's column headers.
/// </summary>
public class GetDoctorShareAmountOfAssistantServiceGroupReportDetyailResponse
{
    [Display(Name = "شناسه خدمت")]
    public int ServiceDetailId { get; set; }
    [Display(Name = "خدمت")]
    public string ServiceName { get; set; }
    [Display(Name = "تعداد")]
    public int Count { get; set; }
    [Display(Name = "مبلغ خدمات")]
    public long ServiceCost { get; set; }
    [Display(Name = "تخفیف")]
    public long Discount { get; set; }
    [Display(Name = "سهم پزشک")]
    public long? DoctorAmount { get; set; }
}
