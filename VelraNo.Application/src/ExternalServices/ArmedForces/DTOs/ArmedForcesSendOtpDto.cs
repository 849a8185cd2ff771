/*
 * Request and response of an OTP send call: a user name, a mobile number and an id go out, and a
 * request id comes back.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesSendOtpDto
{
    public class Request
    {
        public string Username { get; set; }

        public string Mobile { get; set; }
        public string Cid { get; set; }
    }

    public class Response
    {
        public string RequestId { get; set; }
    }
}
