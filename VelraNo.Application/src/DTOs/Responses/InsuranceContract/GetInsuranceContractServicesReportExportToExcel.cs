/*
 * The services report row with a Persian Display name on each property for export.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.InsuranceContract;

public class GetInsuranceContractServicesReportExportToExcel
{
    [Display(Name = "تاریخ")]
    public DateTime CreateDate { get; set; }
    [Display(Name = "بیمار")]
    public string PatientFullName { get; set; }
    [Display(Name = "کد ملی بیمار")]
    public string PatientNationalNumber { get; set; }
    [Display(Name = "پزشک")]
    public string DoctorFullName { get; set; }
    [Display(Name = "نام خدمت")]
    public string ServiceName { get; set; }

    /// <summary>
    /// The seven properties match GetInsuranceContractServicesReport by name and type, so values
    /// can be copied across by name.
    /// </summary>
    [Display(Name = "هزینه خدمت")]
    public long ServiceCost { get; set; }
    [Display(Name = "سهم بیمه")]
    public long InsuranceShare { get; set; }
}
