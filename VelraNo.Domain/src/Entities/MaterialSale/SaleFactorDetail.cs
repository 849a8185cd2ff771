/*
 * One line of a sale factor. It holds a material insurance amount, its unit price, count and
 * discount, and the line's split into supplementary-insurance, insurance and user shares. It can
 * optionally link to a reception material.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.MaterialSale;

public class SaleFactorDetail : BaseEntity
{
    public int MaterialInsuranceAmountId { get; set; }

    /// <summary>
    /// Prices, discount and shares are whole-number longs while Count is decimal, so quantities can
    /// be fractional but amounts cannot.
    /// </summary>
    public long UnitPrice { get; set; }
    public long Discount { get; set; }

    public decimal Count { get; set; }

    public long SupplementInsuranceShareAmount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long UserShareAmount { get; set; }
    /// <summary>
    /// Set when the line sells a material recorded on a reception (ReceptionMaterial).
    /// </summary>
    public int? ReceptionMaterialId { get; set; }
    public string? Description { get; set; }
    public string? NationalCode { get; set; }

    public int FactorId { get; set; }
    public SaleFactor Factor { get; set; }
    public AccountingObjects.MaterialInsuranceAmount MaterialInsuranceAmount { get; set; }
}
