namespace VelraNo.Application.DTOs.Responses.WareHouseRelease;

/// <summary>
/// One line of a release: the material taken out and its count and price.
/// </summary>
public class GetWareHouseReleaseItemResponse
{
    public int Id { get; set; }
    public int MaterialId { get; set; }
    public string? MaterialName { get; set; }
    public decimal Count { get; set; }
    public long? UnitPrice { get; set; }
    public long? TotalPrice { get; set; }
}
