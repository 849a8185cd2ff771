namespace VelraNo.Application.DTOs.Requests.WareHouseRotation;

public class UpdateWareHouseRotationDto
{
    public int Id { get; set; }
    public int WarehouseId { get; set; }
    public int UserId { get; set; }
    public DateTime Date { get; set; }
    public string Description { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.Material> Materials { get; set; }
}
