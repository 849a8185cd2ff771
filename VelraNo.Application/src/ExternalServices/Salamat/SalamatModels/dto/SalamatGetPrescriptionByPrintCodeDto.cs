/*
 * Looks up a prescription by its print code within the citizen and contracting-party sessions.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatGetPrescriptionByPrintCodeDto
{
    public string citizenSessionId { get; set; }
    public string cpartySessionId { get; set; }
    public string printCode { get; set; }
}
