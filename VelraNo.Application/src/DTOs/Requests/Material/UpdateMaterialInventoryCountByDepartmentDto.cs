/*
 * Sets a material's count in a department, optionally tied to a reception. Count is a decimal.
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class UpdateMaterialInventoryCountByDepartmentDto
{
    public int MaterialId { get; set; }
    public int? ReceptionId { get; set; }
    public int DepartmentId { get; set; }
    public decimal Count { get; set; }
}
