/*
 * Records a release of goods from one warehouse by a releaser to an optional user or
 * accounting-object receiver, with its warehouse transactions as Items, plus an optional
 * accounting document, warehouse rotation and total amount.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;
public class WareHouseRelease : BaseCenterEntity
{
    public int ReleaserId { get; set; }
    public int? ReceiverId { get; set; }
    public int? AccountingObjectReceiverId { get; set; }
    public int WareHouseId { get; set; }
    public Warehouse Warehouse { get; set; }
    public List<WarehouseTransaction> Items { get; set; }
    public User? Receiver { get; set; }
    public User Releaser { get; set; }
    public int? AccountDocumentId { get; set; }
    public int? WarehouseRotationId { get; set; }
    public WarehouseRotation? WarehouseRotation { get; set; }
    public decimal? TotalAmount { get; set; }
}
