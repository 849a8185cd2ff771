/*
 * Carries a purchase factor line: its factor, material, sub-unit count, purchase and sale prices,
 * discount, calculated unit cost and expiry. The prices are decimal, while Discount is long.
 */
namespace VelraNo.Application.DTOs.Responses.Factor;

/// <summary>
/// One line of a purchase factor.
/// </summary>
public class PurchaseFactorDetailResponse
{
    public int Id { get; set; }
    public int FactorId { get; set; }
    public int MaterialId { get; set; }
    public string? MaterialName { get; set; }
    public decimal SubUnitCount { get; set; }
    public decimal SubUnitPurchasePrice { get; set; }
    public decimal SubUnitSalePrice { get; set; }
    public long Discount { get; set; }
    public decimal CalculatedUnitCost { get; set; }
    public DateTime ExpirationDate { get; set; }
}
