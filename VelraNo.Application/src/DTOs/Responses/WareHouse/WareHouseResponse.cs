namespace VelraNo.Application.DTOs.Responses.WareHouse;

/// <summary>
/// The Warehouse's own columns, matched by name.
/// </summary>
public class WareHouseResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string Title { get; set; }
    public string Comment { get; set; }
    public int DepartmentId { get; set; }
}
