/*
 * One purchased material line, in sub units: count, purchase and sale price, plus discount and
 * expiration date.
 */
namespace VelraNo.Application.DTOs.Requests.Factor;

public class PurchaseFactorDetailDto
{
    public decimal SubUnitCount { get; set; }
    public int MaterialId { get; set; }
    public DateTime ExpirationDate { get; set; }
    public decimal SubUnitPurchasePrice { get; set; }
    public long Discount { get; set; }
    public decimal SubUnitSalePrice { get; set; }
}
