namespace VelraNo.Application.DTOs.Responses.CenterService;

/// <summary>
/// The Excel row of a center service: its title, national code, cost and shares.
/// </summary>
public class GetCenterServiceExportToExcelResponse
{
    [Display(Name = "عنوان خدمت")]
    public string ServiceDetailTitle { get; set; }
    [Display(Name = "کد ملی")]
    public string ServiceDetailNationalCode { get; set; }
    [Display(Name = "تعرفه")]
    public long ServiceCost { get; set; }
    [Display(Name = "درصد بیمه")]
    public float InsurancePercent { get; set; }
    [Display(Name = "درصد بیمار")]
    public float PatientPercent { get; set; }
}
