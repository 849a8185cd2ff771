namespace VelraNo.Application.DTOs.Requests.WareHouseRotation;

public class CreateWareHouseRotationDto
{
    public int WarehouseId { get; set; }
    public int UserId { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.Material> Materials { get; set; }
    public DateTime Date { get; set; }
    public string Description { get; set; }
}
