namespace VelraNo.Application.DTOs.Requests.WareHouseRelease;

public class AddWareHouseReleaseDto
{
    public int? ReceiverId { get; set; }
    public int ReleaserId { get; set; }
    public int WareHouseId { get; set; }
    public int? AccountingObjectReceiverId { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.Material> Materials { get; set; }
    public int? WarehouseRotationId { get; set; }
    public DateTime CreateDate { get; set; }
}
