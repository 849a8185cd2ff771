namespace VelraNo.Application.DTOs.Requests.User;

public class LoginDto
{
    public string? Password { get; set; }
    public string Username { get; set; }
    public string LoginWithSalamatInfo { get; set; }
    public string OTP { get; set; }
}
