/*
 * Looks up a reference by its print code within the citizen and contracting-party sessions.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatGetReferenceByPrintCodeDto
{
    public string citizenSessionId { get; set; }
    public string printCode { get; set; }
    public string cpartySessionId { get; set; }
}
