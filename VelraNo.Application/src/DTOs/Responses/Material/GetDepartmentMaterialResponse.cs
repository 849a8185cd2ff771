/*
 * Carries one material's stock record in one warehouse, with its reorder limit and the stock
 * counted in both main and sub units.
 */
namespace VelraNo.Application.DTOs.Responses.Material;

/// <summary>
/// The WareHouseMaterials's own columns, matched by name.
/// </summary>
public class GetDepartmentMaterialResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int MaterialId { get; set; }
    public int WarehouseId { get; set; }
    public int? OrderLimit { get; set; }
    public decimal InventoryCount { get; set; }
    public decimal InventoryInCountBySubUnit { get; set; }
}
