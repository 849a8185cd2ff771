/*
 * Holds one reception's invoice: its amount and payment method, the gateway inquiry results about
 * its payment, and the services it bills.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// An invoice issued for a reception.
/// </summary>
public class Invoice : BaseEntity
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public long Amount { get; set; }
    /// <summary>
    /// Gets a new random Guid each time an instance is built.
    /// </summary>
    public Guid UniqeId { get; set; } = Guid.NewGuid();
    public string PaymentMethod { get; set; }
    public ICollection<InvoiceInqueryResult> InvoiceInqueryResults { get; set; }
    public ICollection<CheckoutDetail> CheckoutDetails { get; set; }
}
