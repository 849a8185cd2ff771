namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixLoginDto
{
    public string Username { get; set; }
    /// <summary>
    /// Password is nullable, so a login may carry only a username.
    /// </summary>
    public string? Password { get; set; }
}
