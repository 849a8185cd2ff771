/*
 * Asks for one material's kardex in one warehouse, with an optional date range and optional
 * paging.
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class GetMaterialKardexParams
{
    public int WareHouseId { get; set; }
    public int MaterialId { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
}
