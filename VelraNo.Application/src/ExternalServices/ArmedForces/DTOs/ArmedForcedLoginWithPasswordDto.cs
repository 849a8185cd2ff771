/*
 * First login step. Request sends Username, Password and Cid. Response returns a Captcha with a
 * RequestId and a SessionId, the field ArmedForcedLoginWithPasswordConfirmDto.Request sends back.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcedLoginWithPasswordDto
{
    public class Request
    {
        public string? Username { get; set; }
        public string? Password { get; set; }
        public string? Cid { get; set; }
    }

    public class Response
    {
        public string? Captcha { get; set; }
        public string? RequestId { get; set; }
        public string? SessionId { get; set; }
    }
}
