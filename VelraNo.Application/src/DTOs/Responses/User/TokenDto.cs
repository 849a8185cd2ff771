/*
 * A token with an expiry that may be null.
 */
namespace VelraNo.Application.DTOs.Responses.User;

public class TokenDto
{
    public string Token { get; set; }
    public DateTime? ExpiredDate { get; set; }
}
