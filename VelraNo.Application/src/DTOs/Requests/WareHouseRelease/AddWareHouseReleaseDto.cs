/*
 * Releases the listed materials from one warehouse, by a releaser, to an optional receiver or
 * accounting object. The material list starts empty, not null.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouseRelease;

public class AddWareHouseReleaseDto
{
    public int? ReceiverId { get; set; }
    public int ReleaserId { get; set; }
    public int WareHouseId { get; set; }
    public int? AccountingObjectReceiverId { get; set; }
    public List<WareHouseReleaseItemDto> Materials { get; set; } = new();
    public int? WarehouseRotationId { get; set; }
    public DateTime CreateDate { get; set; }
}
