/*
 * One warehouse material movement, with the add-transaction request's own fields except its date,
 * plus an optional total price.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransactins;

public class WareHouseTransactionDto
{
    public decimal Count { get; set; }
    public decimal CurrentInventory { get; set; }
    public int WareHouseId { get; set; }
    public int MaterialId { get; set; }
    public int? ReceptionId { get; set; }
    public int? SaleFactorId { get; set; }
    public int? PurchaseFactorId { get; set; }
    public int? WareHouseTransferId { get; set; }
    public int? WareHouseReleaseId { get; set; }
    public long? UnitPrice { get; set; }
    /// <summary>
    /// Stored as given; not derived here from UnitPrice and Count.
    /// </summary>
    public long? TotalPrice { get; set; }
}
