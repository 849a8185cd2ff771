/*
 * Adds the target Id to the create request, inheriting its name and role validation.
 */
namespace VelraNo.Application.DTOs.Requests.RoleGroups;

public class UpdateRoleGroupRequest:CreateRoleGroupRequest
{
    public int Id { get; set; }
}
