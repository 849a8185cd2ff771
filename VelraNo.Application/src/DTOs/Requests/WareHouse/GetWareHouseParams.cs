/*
 * Paged warehouse filter by optional clinic, office and department, plus name, title, comment and
 * IsStock. The bool defaults to false when omitted.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouse;

public class GetWareHouseParams
{
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int? DepartmentId { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public string? Comment { get; set; }
    public bool IsStock { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
