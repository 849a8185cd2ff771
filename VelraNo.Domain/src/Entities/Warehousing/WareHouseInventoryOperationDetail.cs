using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.Warehousing;

/// <summary>
/// A line of an inventory operation: prices and counts in the material's first and second unit.
/// </summary>
public class WareHouseInventoryOperationDetail : BaseCenterEntity
{
    public int WareHouseInventoryOperationId { get; set; }
    public WareHouseInventoryOperation WareHouseInventoryOperation { get; set; }
    public int WareHouseInventoryOperationTypeId { get; set; }
    public long FirstUnitPrice { get; set; }
    public long SecondUnitPrice { get; set; }
    public int FirstUnitCount { get; set; }
    public int SecondUnitCount { get; set; }
}
