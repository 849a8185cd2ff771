namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi;

/// <summary>
/// The insurer's token for a doctor, with the moment it expires, as the prescription service
/// returns it after the sign-in.
/// </summary>
public class GetTaminOAuthTokenResponse
{
    public string Token { get; set; }
    public DateTime ExpiredIn { get; set; }
}
