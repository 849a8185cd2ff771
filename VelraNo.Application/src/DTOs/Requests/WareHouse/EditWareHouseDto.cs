/*
 * Edits the title, comment and department of warehouse Id. IsStock is not part of this request.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouse;

public class EditWareHouseDto
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string? Comment { get; set; }
    public int DepartmentId { get; set; }
}
