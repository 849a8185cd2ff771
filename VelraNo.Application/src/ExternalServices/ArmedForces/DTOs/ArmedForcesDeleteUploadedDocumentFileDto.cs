/*
 * Request identifies a prescription and one of its services by UUID. Response has no members, so
 * no data comes back.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesDeleteUploadedDocumentFileDto
{
    public class Request
    {
        public string? PrescriptionUuid { get; set; }
        public string? PrescribeServiceUuid { get; set; }
    }
    public class Response
    {

    }
}
