/*
 * Asks for a page of releases from one warehouse between two dates, sorted and narrowed by a
 * search term.
 */
namespace VelraNo.Application.DTOs.Responses.WareHouseRelease;

public class GetWareHouseReleaseParams
{
    public string PageNum { get; set; }
    public int PageSize { get; set; }
    public string Sorts { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int WareHouseId { get; set; }
    public string SearchTerm { get; set; }
}
