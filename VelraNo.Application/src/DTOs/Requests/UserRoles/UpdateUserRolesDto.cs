/*
 * Sends a user's role ids as a collection for one user type.
 */
namespace VelraNo.Application.DTOs.Requests.UserRoles;

public class UpdateUserRolesDto
{
    public AppUserType UserType { get; set; }
    public ICollection<int> UserRoles { get; set; }
    public int UserId { get; set; }
}
