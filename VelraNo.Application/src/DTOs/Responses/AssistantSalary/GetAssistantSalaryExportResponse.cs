/*
 * The Display names are the column headings for their properties. The monetary shares are nullable
 * decimals, so a row may leave any share empty.
 */
namespace VelraNo.Application.DTOs.Responses.AssistantSalary;

/// <summary>
/// One row of the assistants' salary summary's Excel export.
/// </summary>
public class GetAssistantSalaryExportResponse
{
    [Display(Name = "دستیار")] public string Name { get; set; }
    [Display(Name = "روز")] public int D { get; set; }
    [Display(Name = "حقوق ثابت")] public decimal? FixSalaryAmount { get; set; }
    [Display(Name = "سهم خدمات")] public decimal? ServiceAmount { get; set; }
    [Display(Name = "سهم بیمه")] public decimal? InsuranceAmount { get; set; }
    [Display(Name = "سهم نقدی")] public decimal? CashAmount { get; set; }
    [Display(Name = "توضیحات")] public string CalculationNote { get; set; }
}
