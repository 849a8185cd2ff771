namespace VelraNo.Application.DTOs.Responses.Factor;

/// <summary>
/// One line of a sale factor: the material sold, its count and its price split.
/// </summary>
public class SaleFactorDetailResponse
{
    public int Id { get; set; }
    public int FactorId { get; set; }
    public int MaterialInsuranceAmountId { get; set; }
    public int MaterialId { get; set; }
    public string? MaterialName { get; set; }
    public long UnitPrice { get; set; }
    public decimal Count { get; set; }
    public long Discount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long UserShareAmount { get; set; }
}
