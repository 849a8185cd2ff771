using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.MaterialBuy;

/// <summary>
/// One payment towards a purchase factor, made from a bank or cash account.
/// </summary>
public class PurchaseFactorPayment : BaseEntity
{
    public int PurchaseFactorId { get; set; }
    public int BankId { get; set; }
    public long Amount { get; set; }
    public DateTime PayDate { get; set; }
    public PurchaseFactor PurchaseFactor { get; set; }
    public Bank Bank { get; set; }
}
