using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// One service billed on an invoice, at its price.
/// </summary>
public class CheckoutDetail : BaseEntity
{
    public int InvoiceId { get; set; }
    public int ServiceId { get; set; }
    public long Price { get; set; }
    public Invoice Invoice { get; set; }
    public ConsultationService Service { get; set; }
}
