/*
 * Edits release Id: its releaser, optional receivers, warehouse and material list, which starts
 * empty. It has no create date or rotation link.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouseRelease;

public class UpdateWareHouseReleaseDto
{
    public int Id { get; set; }
    public int ReleaserId { get; set; }
    public int? ReceiverId { get; set; }
    public int? AccountingObjectReceiverId { get; set; }
    public int WareHouseId { get; set; }
    public List<WareHouseReleaseItemDto> Materials { get; set; } = [];
}
