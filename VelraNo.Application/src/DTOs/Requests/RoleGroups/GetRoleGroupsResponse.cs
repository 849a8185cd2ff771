/*
 * Role group list row with id, name, creation date and deletion flag.
 */
namespace VelraNo.Application.DTOs.Requests.RoleGroups;

public class GetRoleGroupsResponse
{
    public int Id { get; set; }

    public string Name { get; set; }
    public DateTime CreateDate { get; set; }

    public bool IsDelete { get; set; }
}
