/*
 * PageNum is a string while PageSize is an int. StartDate and EndDate are required dates.
 */
namespace VelraNo.Application.DTOs.Requests.Material;

public class GetDepartmentMaterialsParams
{
    public string PageNum { get; set; }
    public int PageSize { get; set; }
    public string Sorts { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
