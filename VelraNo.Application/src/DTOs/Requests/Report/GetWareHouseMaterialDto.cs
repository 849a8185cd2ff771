namespace VelraNo.Application.DTOs.Requests.Report;

/// <summary>
/// One sold material of the drug warehouse report, with its factor, patient and insurances.
/// </summary>
public class GetWareHouseMaterialDto
{
    public int Id { get; set; }
    public int FactorId { get; set; }
    public int? FactorCustomId { get; set; }
    public DateTime FactorSaleDate { get; set; }
    public string MaterialInsuranceAmountMaterialName { get; set; }
    public decimal Count { get; set; }
    public long UnitPrice { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long UserShareAmount { get; set; }
    public string FactorInsuranceName { get; set; }
    public string FactorSupplementInsuranceTitle { get; set; }
}

/// <summary>
/// One row of the drug warehouse report's Excel export.
/// </summary>
public class GetWareHouseDrugReportExportToExcel
{
    [Display(Name = "شماره فاکتور")] public int? FactorCustomId { get; set; }
    [Display(Name = "تاریخ فروش")] public DateTime FactorSaleDate { get; set; }
    [Display(Name = "دارو")] public string MaterialInsuranceAmountMaterialName { get; set; }
    [Display(Name = "تعداد")] public decimal Count { get; set; }
    [Display(Name = "قیمت واحد")] public long UnitPrice { get; set; }
    [Display(Name = "سهم بیمه")] public long InsuranceShareAmount { get; set; }
    [Display(Name = "سهم بیمار")] public long UserShareAmount { get; set; }
}
