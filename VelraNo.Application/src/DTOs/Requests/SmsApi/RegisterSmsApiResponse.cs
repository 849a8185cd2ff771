/*
 * Credentials returned by SMS API registration: a username and a password.
 */
namespace VelraNo.Application.DTOs.Requests.SmsApi;

public class RegisterSmsApiResponse
{
    public string Username { get; set; }
    public string Password { get; set; }
}
