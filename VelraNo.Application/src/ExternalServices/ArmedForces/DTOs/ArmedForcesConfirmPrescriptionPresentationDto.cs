/*
 * Request identifies a prescription by national number, prescription UUID and referring code.
 * Response returns a presentation UUID, a tracking code and Hid, all as nullable strings.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesConfirmPrescriptionPresentationDto
{
    public class Request
    {
        public string? NationalNumber { get; set; }
        public string? PrescriptionUuid { get; set; }
        public string? ReferringCode { get; set; }
    }
    public class Response
    {
        public string? PresentationUuid { get; set; }
        public string? TrackingCode { get; set; }
        public string? Hid { get; set; }
    }
}
