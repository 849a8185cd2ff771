namespace VelraNo.Application.DTOs.Requests.User;

/// <summary>
/// Asks for the roles a user holds in the current center under one of the user's types.
/// </summary>
public class GetUserRolesDto
{
    public int UserId { get; set; }
    public AppUserType UserType { get; set; }
}
