/*
 * A new warehouse in a department, with a title, an optional comment and an IsStock flag.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouse;

public class CreateWareHouseDto
{
    public string Title { get; set; }
    public string? Comment { get; set; }
    public bool IsStock { get; set; }
    public int DepartmentId { get; set; }
}
