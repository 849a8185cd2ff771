/*
 * Request names one prescribed service by UUID together with a Barcode. Response reports only a
 * bool Result.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesDeleteAuthenticityDto
{
    public class Request
    {
        public string? PrescribeServiceUuid { get; set; }
        public string? Barcode { get; set; }
    }
    public class Response
    {
        public bool Result { get; set; }
    }
}
