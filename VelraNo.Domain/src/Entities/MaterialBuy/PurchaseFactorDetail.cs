/*
 * One line of a purchase invoice. It holds a material's quantities in main and sub units, sale and
 * purchase prices per unit, an expiration date, a conversion rate and a discount.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.MaterialBuy;

public class PurchaseFactorDetail : BaseEntity
{
    public int MaterialId { get; set; }

    /// <summary>
    /// Main and sub counts are kept side by side; the sample counts and the totals below are stored
    /// separately.
    /// </summary>
    public decimal MainUnitCount { get; set; }
    public decimal SubUnitCount { get; set; }
    public decimal MainUnitSalePrice { get; set; }
    public decimal MainUnitPurchasePrice { get; set; }
    public decimal SubUnitSalePrice { get; set; }
    public decimal SubUnitPurchasePrice { get; set; }


    public decimal SampleMainUnitCount { get; set; }
    public decimal SampleSubUnitCount { get; set; }

    /// <summary>
    /// Stored totals; nothing in this class computes them from the counts or the ConversionRate.
    /// </summary>
    public decimal TotalSubUnitCount { get; set; }
    public decimal TotalMainUnitCount { get; set; }

    public decimal CalculatedUnitCost { get; set; }

    public int FactorId { get; set; }

    public DateTime ExpirationDate { get; set; }

    /// <summary>
    /// نرخ تبدیل
    /// مثلا: هر 100 جعبه شامل 5000 عدد ماسک است
    /// </summary>
    public decimal ConversionRate { get; set; }

    public PurchaseFactor Factor { get; set; }

    public Material Material { get; set; }

    /// <summary>
    /// تخفیف هر آیتم فاکتور نسخه
    /// </summary>
    public long Discount { get; set; }
}
