namespace VelraNo.Application.DTOs.Responses.User;

public class LoginResponse
{
    public bool UserInfo { get; set; }
    public TokenDto Token { get; set; }
    public string AvailableDoctors { get; set; }
    public bool IsTwoStep { get; set; }
}
