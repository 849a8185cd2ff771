/*
 * Login input. Password, the LoginWithSalamatInfo flag and OTP are all optional.
 */
namespace VelraNo.Application.DTOs.Requests.User;

public class LoginDto
{
    public string? Password { get; set; }
    public string Username { get; set; }
    public bool? LoginWithSalamatInfo { get; set; }
    public int? OTP { get; set; }
}
