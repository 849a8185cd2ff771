namespace VelraNo.Application.DTOs.Requests.User;

/// <summary>
/// The admin user to remove.
/// </summary>
public class RemoveAdminDto
{
    public int UserId { get; set; }
}
