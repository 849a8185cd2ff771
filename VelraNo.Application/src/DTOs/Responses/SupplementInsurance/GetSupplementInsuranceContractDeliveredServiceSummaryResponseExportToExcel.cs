/*
 * Summary row shaped for export; each property carries a Display name that DataAnnotations readers
 * use instead of the property name.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.SupplementInsurance;

public class GetSupplementInsuranceContractDeliveredServiceSummaryResponseExportToExcel
{
    [Display(Name = "خدمت")]
    public string ServiceName { get; set; }
    [Display(Name = "تعداد")]
    public int Count { get; set; }
    [Display(Name = "تعرفه")]
    public long TotalServiceCost { get; set; }
    [Display(Name = "سهم بیمه")]
    public long TotalSupplementInsuranceShareAmount { get; set; }   
}
