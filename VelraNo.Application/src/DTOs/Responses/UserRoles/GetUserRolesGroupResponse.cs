/*
 * A role group's id and name with its user type.
 */
namespace VelraNo.Application.DTOs.Responses.UserRoles;

public class GetUserRolesGroupResponse
{
    public int RoleGroupId { get; set; }
    public string Name { get; set; }
    public AppUserType UserType { get; set; }
}
