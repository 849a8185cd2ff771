/*
 * A new purchase factor: its lines, bank payments, warehouse and optional rotation, purchase date,
 * optional accounting person, and totals.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.Factor;

public class AddPurchaseFactorDto
{
    public string Description { get; set; }
    public PurchaseFactorType FactorType { get; set; }
    public List<FactorPayments> Payments { get; set; }
    public DateTime PurchaseDate { get; set; }
    public int WareHouseId { get; set; }
    public int? WarehouseRotationId { get; set; }
    public List<PurchaseFactorDetailDto> PurchaseFactorDetails { get; set; }
    public int? AccountingPersonId { get; set; }
    /// <summary>
    /// PaymentSum, Payable and Discount are whole long amounts while FactorSum is decimal; each is
    /// a separate field with no link to the others.
    /// </summary>
    public long PaymentSum { get; set; }
    public long Payable { get; set; }
    public long Discount { get; set; }
    public decimal FactorSum { get; set; }
}
