/*
 * Second login step. Request pairs a SessionId, such as the one ArmedForcedLoginWithPasswordDto
 * returns, with an Answer. Response returns an access token and a session, each with an expiry
 * value held as a string.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcedLoginWithPasswordConfirmDto
{
    public class Request
    {
        public string? SessionId { get; set; }
        public string? Answer { get; set; }
    }

    public class Response
    {
        public string? RequestId { get; set; }
        public string? AccessToken { get; set; }
        public string? ExpireAccessToken { get; set; }
        public string? SessionId { get; set; }
        public string? ExpireSessionId { get; set; }
    }
}
