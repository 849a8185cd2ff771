/*
 * Assigns one role group to a user under one of the user's types.
 */
namespace VelraNo.Application.DTOs.Requests.UserRoles;

public class UpdateUserRoleGroupDto
{
    public AppUserType UserType { get; set; }
    public int UserId { get; set; }
    public int RoleGroupId { get; set; }
}
