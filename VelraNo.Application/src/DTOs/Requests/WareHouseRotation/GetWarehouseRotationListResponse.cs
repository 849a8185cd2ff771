namespace VelraNo.Application.DTOs.Requests.WareHouseRotation;

/// <summary>
/// A warehouse count in the list: the warehouse, the counter, and the total shortage and surplus
/// found.
/// </summary>
public class GetWarehouseRotationListResponse
{
    public int Id { get; set; }
    public DateTime Date { get; set; }
    public string? Description { get; set; }
    public int WarehouseId { get; set; }
    public string? WarehouseTitle { get; set; }
    public int UserId { get; set; }
    public string? UserFirstName { get; set; }
    public string? UserLastName { get; set; }
    public decimal DeductionCount { get; set; }
    public decimal AdditionCount { get; set; }
}
