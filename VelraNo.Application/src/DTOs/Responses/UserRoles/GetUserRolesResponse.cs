/*
 * A role's id, its name and the name shown for it.
 */
namespace VelraNo.Application.DTOs.Responses.UserRoles;

public class GetUserRolesResponse
{
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public int Id { get; set; }
}
