/*
 * Reply to the contracting-party one-time code step, returning the session id.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCpartyOtpResponse
{
    public string SessionId { get; set; }
}
