/*
 * Paged filter for one warehouse's rotations between StartDate and EndDate, with sorts. It carries
 * both a string PageNum and a nullable PageNumber.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouseRotation;

public class GetWarehouseRotationParams
{
    public string PageNum { get; set; }
    public int? PageSize { get; set; }
    public string Sorts { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int WareHouseId { get; set; }
    public int? PageNumber { get; set; }
}
