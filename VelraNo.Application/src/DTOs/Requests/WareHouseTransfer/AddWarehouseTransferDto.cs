/*
 * Moves the listed materials from a source warehouse to a destination warehouse, naming the
 * delivering and receiving users. The transfer date may be null.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouseTransfer;

public class AddWarehouseTransferDto
{
    public int DeliveryUserId { get; set; }
    public int DestinationWareHouseId { get; set; }
    public int SourceWareHouseId { get; set; }
    public int TransfereeUserId { get; set; }
    public List<WarehouseTransferMaterialDto> Materials { get; set; }
    public DateTime? TransferDate { get; set; }
}
