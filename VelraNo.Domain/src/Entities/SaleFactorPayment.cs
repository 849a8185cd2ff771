/*
 * Records one payment toward a sale factor: an integer amount paid through a given bank, linked by
 * foreign-key ids.
 */
namespace VelraNo.Domain.Entities;

using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.MaterialSale;

public class SaleFactorPayment : BaseEntity
{
    public int BankId { get; set; }
    public int Amount { get; set; }
    public int SaleFactorId { get; set; }
    public SaleFactor? SaleFactor { get; set; } = default!;
    public Bank? Bank { get; set; } = default!;
}
