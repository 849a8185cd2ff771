/*
 * Request sends a national number and a mobile number; Response returns a single HidCode string.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesEligibleHidDto
{
    public class Request
    {
        public string? NationalNumber { get; set; }
        public string? Mobile { get; set; }
    }
    public class Response
    {
        public string? HidCode { get; set; }
    }
}
