/*
 * The add transfer request plus the Id of the transfer to update.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouseTransfer;

public class UpdateWarehouseTransferDto : AddWarehouseTransferDto
{
    public int Id { get; set; }
}
