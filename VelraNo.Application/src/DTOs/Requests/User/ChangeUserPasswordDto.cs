/*
 * Sets a password for the user named by id and username. Password may be null.
 */
namespace VelraNo.Application.DTOs.Requests.User;

public class ChangeUserPasswordDto
{
    public int UserId { get; set; }
    public string Username { get; set; }
    public string? Password { get; set; }
}
