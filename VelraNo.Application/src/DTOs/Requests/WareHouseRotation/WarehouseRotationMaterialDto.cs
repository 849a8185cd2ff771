namespace VelraNo.Application.DTOs.Requests.WareHouseRotation;

/// <summary>
/// One counted material of a warehouse rotation: the number counted and its unit price.
/// </summary>
public class WarehouseRotationMaterialDto
{
    public int MaterialId { get; set; }
    public int CountedNumber { get; set; }
    public long? UnitPrice { get; set; }
}
