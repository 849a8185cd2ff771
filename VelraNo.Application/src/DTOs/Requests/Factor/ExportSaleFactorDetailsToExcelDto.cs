namespace VelraNo.Application.DTOs.Requests.Factor;

/// <summary>
/// One row of the sale report sheet: a factor line with its factor's number, date, party and
/// totals.
/// </summary>
public class ExportSaleFactorDetailsToExcelDto
{
    public int? FactorCustomId { get; set; }
    public string SaleDate { get; set; }
    public string PersonName { get; set; }
    public string MaterialName { get; set; }
    public decimal Count { get; set; }
    public long UnitPrice { get; set; }
    public long Discount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long FactorDiscount { get; set; }
    public long FactorSum { get; set; }
    public long TechnicalAmount { get; set; }
}
