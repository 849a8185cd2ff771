/*
 * Username and password sent to the SMS API login, which answers with a token.
 */
namespace VelraNo.Application.DTOs.Requests.SmsApi;

public class LoginSmsApiDto
{
    public string Username { get; set; }
    public string Password { get; set; }
}

public class LoginSmsApiResponse
{
    public string Token { get; set; }
}
