/*
 * Lists one warehouse's materials. It carries two paging styles (string PageNum and nullable
 * PageNumber) and two date ranges (required StartDate and EndDate, nullable From and UpTo).
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class GetWareHouseMaterialsParams
{
    public string PageNum { get; set; }
    public int? PageSize { get; set; }
    public string Sorts { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int WareHouseId { get; set; }
    public string Name { get; set; }
    public int? MaterialId { get; set; }
    public int? PageNumber { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
}
