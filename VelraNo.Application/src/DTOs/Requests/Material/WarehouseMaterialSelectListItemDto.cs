/*
 * Pick-list entry with a material id, its title and its decimal inventory count.
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class WarehouseMaterialSelectListItemDto
{
    public int Id { get; set; }
    public string Title { get; set; }
    public decimal InventoryCount { get; set; }
}
