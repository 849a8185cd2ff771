/*
 * Carries the old password and the new one for a password change.
 */
namespace VelraNo.Application.DTOs.Requests.User;

public class ChangePasswordDto
{
    public string OldPassword { get; set; }
    public string NewPassword { get; set; }
}
