/*
 * Id and name pair for a role group select list.
 */
namespace VelraNo.Application.DTOs.Requests.RoleGroups;

public class GetRoleGroupSelectListResponse
{
    public int Id { get; set; }

    public string Name { get; set; }
}
