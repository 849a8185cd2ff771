namespace VelraNo.Application.DTOs.Responses.Material;

/// <summary>
/// A material of one warehouse with its stock, sale price and the expiry dates of its purchases.
/// </summary>
public class GetWareHouseMaterialResponse
{
    public int Id { get; set; }
    public string MaterialName { get; set; }
    public string MainUnitTypeName { get; set; }
    public string? SubUnitTypeName { get; set; }
    public int MaterialUnitTypeId { get; set; }
    public int? MaterialGroupId { get; set; }
    public int MaterialId { get; set; }
    public int WarehouseId { get; set; }
    public int? OrderLimit { get; set; }
    public decimal InventoryCount { get; set; }
    public decimal SalePrice { get; set; }
    public List<DateTime> ExpireDates { get; set; }
}
