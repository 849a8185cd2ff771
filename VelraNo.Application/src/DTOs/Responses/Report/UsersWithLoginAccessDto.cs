namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// One user of the center on the admin dashboard: whether the user may log in and whether the
/// user's link to the center is deleted.
/// </summary>
public class UsersWithLoginAccessDto
{
    public int UserId { get; set; }
    public bool WithLoginAccess { get; set; }
    public bool IsDelete { get; set; }
}
