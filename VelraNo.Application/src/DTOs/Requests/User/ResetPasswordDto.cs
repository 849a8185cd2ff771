/*
 * Sets a new password for a username. The confirmation code may be null.
 */
namespace VelraNo.Application.DTOs.Requests.User;

public class ResetPasswordDto
{
    public string Username { get; set; }
    public string? ConfirmCode { get; set; }
    public string NewPassword { get; set; }
}
