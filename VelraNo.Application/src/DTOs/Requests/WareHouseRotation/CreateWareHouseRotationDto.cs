/*
 * Records a count of a warehouse by a user on a date, with each counted material.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouseRotation;

public class CreateWareHouseRotationDto
{
    public int WarehouseId { get; set; }
    public int UserId { get; set; }
    public List<WarehouseRotationMaterialDto> Materials { get; set; }
    public DateTime Date { get; set; }
    public string Description { get; set; }
}
