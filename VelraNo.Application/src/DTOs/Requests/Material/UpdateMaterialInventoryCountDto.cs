/*
 * Changes a material's count in one warehouse. The nullable ids tie the change to a transfer,
 * sale, reception, purchase or release.
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class UpdateMaterialInventoryCountDto
{
    public int MaterialId { get; set; }
    public int WareHouseId { get; set; }
    /// <summary>
    /// A decimal, so a fraction of a sub-unit can be recorded.
    /// </summary>
    public decimal SubUnitCount { get; set; }
    public int? WareHouseTransferId { get; set; }
    public int? SaleFactorId { get; set; }
    public int? ReceptionId { get; set; }
    public int? PurchaseFactorId { get; set; }
    public int? WareHouseReleaseId { get; set; }
    /// <summary>
    /// UnitPrice and CreateDate are both optional and null when unset.
    /// </summary>
    public long? UnitPrice { get; set; }
    public DateTime? CreateDate { get; set; }
}
