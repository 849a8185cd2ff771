/*
 * Lists one material held in one warehouse, with that warehouse's department, the inventory count
 * and the order limit, which may be null.
 */
namespace VelraNo.Application.DTOs.Responses.WareHouse;

public class MaterialsReachedOrderLimitResponse
{
    public int MaterialId { get; set; }
    public string MaterilName { get; set; }
    public int WareHouseId { get; set; }
    public string WareHouseName { get; set; }
    public int DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public decimal InventoryCount { get; set; }
    public int? OrderLimit { get; set; }
}
