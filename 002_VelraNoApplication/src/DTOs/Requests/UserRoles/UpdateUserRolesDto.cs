namespace VelraNo.Application.DTOs.Requests.UserRoles;

public class UpdateUserRolesDto
{
    public bool UserType { get; set; }
    public ICollection<UserRole> UserRoles { get; set; }
    public int UserId { get; set; }
}
