/*
 * Sends an OTP answer and gets back an access token and a session id, each with its expiry as a
 * string.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesVerifyOtpDto
{
    public class Request
    {
        public string Answer { get; set; }
    }

    public class Response
    {
        public string AccessToken { get; set; }
        public string ExpireAccessToken { get; set; }
        public string SessionId { get; set; }
        public string ExpireSessionId { get; set; }
    }
}
