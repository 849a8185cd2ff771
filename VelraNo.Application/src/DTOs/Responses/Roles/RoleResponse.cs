namespace VelraNo.Application.DTOs.Responses.Roles;

/// <summary>
/// The Role's own columns, matched by name, and its loaded children.
/// </summary>
public class RoleResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public int? ParentId { get; set; }
    public int? Order { get; set; }
    public List<RoleResponse> Children { get; set; }
}
