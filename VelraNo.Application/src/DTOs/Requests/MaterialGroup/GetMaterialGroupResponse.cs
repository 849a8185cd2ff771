namespace VelraNo.Application.DTOs.Requests.MaterialGroup;

/// <summary>
/// The MaterialGroup's own columns, matched by name.
/// </summary>
public class GetMaterialGroupResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string Title { get; set; }
}
