/*
 * One movement of a material in a warehouse, typed by TransactionType, with the moved count and
 * the remaining inventory. Its nullable keys point to the reception, sale factor, purchase factor,
 * transfer or release behind it, and unit and total prices are optional.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;
public class WarehouseTransaction : BaseEntity
{
    public WareHouseTransactionType TransactionType { get; set; }
    //تعداد کاالی مصرفی در این تراکنش
    public decimal Count { get; set; }
    //تعداد باقیمانده
    public decimal CurrentInventory { get; set; }

    public int WareHouseId { get; set; }//به چه انباری تعلق دارد
    public int MaterialId { get; set; }//به چه کاالیی تعلق دارد

    public int? ReceptionId { get; set; }
    public int? SaleFactorId { get; set; }
    public int? PurchaseFactorId { get; set; }
    /// <summary>
    /// These two keys back the WarehouseTransfer and WareHouseRelease navigations, whose own
    /// collections list the transactions that belong to them.
    /// </summary>
    public int? WareHouseTransferId { get; set; }
    public int? WareHouseReleaseId { get; set; }
    public long? UnitPrice { get; set; }
    public long? TotalPrice { get; set; }
    public Warehouse Warehouse { get; set; }
    public Material Material { get; set; }
    public Reception? Reception { get; set; }
    public SaleFactor? SaleFactor {  get; set; }
    public PurchaseFactor? PurchaseFactor { get; set; }
    public WarehouseTransfer? WarehouseTransfer {  get; set; }
    public WareHouseRelease? WareHouseRelease { get; set; }
}
