/*
 * A token's text together with an expiry time, which may be empty.
 */
namespace VelraNo.Application.Models;

public class JwtToken
{
    public string Token { get; set; }
    public DateTime? ExpireDate { get; set; }
}
