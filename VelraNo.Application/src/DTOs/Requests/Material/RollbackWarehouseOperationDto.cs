/*
 * Names one material and, through its nullable ids, the transfer, reception, sale, purchase or
 * release operation it belongs to.
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class RollbackWarehouseOperationDto
{
    public int MaterialId { get; set; }
    public int? WareHouseTransferId { get; set; }
    public int? ReceptionId { get; set; }
    public int? SaleFactorId { get; set; }
    public int? PurchaseFactorId { get; set; }
    public int? WareHouseReleaseId { get; set; }
}
