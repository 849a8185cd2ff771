namespace VelraNo.Application.DTOs.Requests.WareHouseTransfer;

/// <summary>
/// One material moved by a warehouse transfer and its count.
/// </summary>
public class WarehouseTransferMaterialDto
{
    public int MaterialId { get; set; }
    public decimal Count { get; set; }
}
