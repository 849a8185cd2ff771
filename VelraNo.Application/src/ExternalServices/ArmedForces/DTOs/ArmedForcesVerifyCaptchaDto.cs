/*
 * Sends a captcha answer and gets back whether it was accepted.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesVerifyCaptchaDto
{
    public class Request
    {
        public string Answer { get; set; }
    }

    public class Response
    {
        public bool Result { get; set; }
    }
}
