/*
 * Requests a citizen token by national number inside a contracting-party session.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatCreateCitizenTokenDto
{
    public string nationalNumber { get; set; }
    public string cpartySessionId { get; set; }
}
