/*
 * Has the same four summary fields as the delivered service summary, each labelled with a Persian
 * Display name for export.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.InsuranceContract;

public class GetInsuranceContractDeliveredServiceSummaryResponseExportToExcel
{
	[Display(Name = "خدمت")]
	public string ServiceName { get; set; }
	[Display(Name = "تعداد")]
	public int Count { get; set; }
	[Display(Name = "تعرفه")]
	public long TotalServiceCost { get; set; }
	[Display(Name = "سهم بیمه")]
	public long TotalInsuranceShareAmount { get; set; }
}
