/*
 * Detail row for exporting supplement insurance contract services: date, patient, doctor, service,
 * cost and insurance share, each labelled by a Display name attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.SupplementInsurance;

public class GetSupplementInsuranceContractServicesReportExportToExcel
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
    /// Both amounts are long, the same type as the cost fields of the non-export detail response.
    /// </summary>
    [Display(Name = "هزینه خدمت")]
    public long ServiceCost { get; set; }
    [Display(Name = "سهم بیمه")]
    public long SupplementInsuranceShare { get; set; }
}
