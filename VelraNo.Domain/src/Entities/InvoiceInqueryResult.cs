using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// The result of asking the payment gateway about an invoice's payment.
/// </summary>
public class InvoiceInqueryResult : BaseEntity
{
    public int InvoiceId { get; set; }
    public DateTime? PaymentDate { get; set; }
    [MaxLength(100)]
    public string TransactionNumber { get; set; }
    public long FinalAmount { get; set; }
    public long TaxAmount { get; set; }
    public InvoicePaymentType PaymentType { get; set; }
    public Invoice Invoice { get; set; }
}
