using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.Warehousing;

/// <summary>
/// One inventory operation of a warehouse (input, output, cashier inventory) and its state.
/// </summary>
public class WareHouseInventoryOperation : BaseEntity
{
    public int WareHouseId { get; set; }
    public Warehouse WareHouse { get; set; }
    public DateTime RegDateTime { get; set; }
    public int WareHouseInventoryOperationTypeId { get; set; }
    public int WareHouseInventoryOperationStatusId { get; set; }
}
