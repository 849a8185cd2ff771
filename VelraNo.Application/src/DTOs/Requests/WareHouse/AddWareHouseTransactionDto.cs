/*
 * One stock movement of a material in a warehouse, with a decimal count and optional links to the
 * purchase, sale, release, transfer or reception behind it.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouse;

public class AddWareHouseTransactionDto
{
    public WareHouseTransactionType TransactionType { get; set; }
    public decimal Count { get; set; }
    public int MaterialId { get; set; }
    public int? PurchaseFactorId { get; set; }
    public int? ReceptionId { get; set; }
    public int WareHouseId { get; set; }
    public int? WareHouseTransferId { get; set; }
    public int? SaleFactorId { get; set; }
    public decimal CurrentInventory { get; set; }
    public int? WareHouseReleaseId { get; set; }
    public long? UnitPrice { get; set; }
    public DateTime? CreateDate { get; set; }
}
