/*
 * One released material, with a decimal count and an optional unit price.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouseRelease;

public class WareHouseReleaseItemDto
{
    public int MaterialId { get; set; }
    public decimal Count { get; set; }
    public long? UnitPrice { get; set; }
}
