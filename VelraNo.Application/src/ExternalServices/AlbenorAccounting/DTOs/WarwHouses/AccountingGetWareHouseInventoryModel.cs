
/*
 * Request types for querying warehouse stock of a material, each inheriting MaterialId and
 * narrowing scope by warehouse, department or center.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;

public record AccountingGetWareHouseInventoryModel: BaseAlbenorAccountingRequest
{
    public int MaterialId { get; set; }
}
/// <summary>
/// Outer records also derive from the base, so they carry MaterialId; nested Request adds the scope
/// Id.
/// </summary>
public record AccountingGetWareHouseInventoryByWareHouseModel : AccountingGetWareHouseInventoryModel
{
    public record Request : AccountingGetWareHouseInventoryModel
    {
        public int WareHouseId { get; set; }
    }
}
public record AccountingGetWareHouseInventoryByDepartmentModel : AccountingGetWareHouseInventoryModel
{
    public record Request : AccountingGetWareHouseInventoryModel
    {
        public int DepartmentId { get; set; }
    }
}
public record AccountingGetWareHouseInventoryByCenterModel : AccountingGetWareHouseInventoryModel
{
    public record Request : AccountingGetWareHouseInventoryModel
    {
        public int CenterId { get; set; }
    }
}
