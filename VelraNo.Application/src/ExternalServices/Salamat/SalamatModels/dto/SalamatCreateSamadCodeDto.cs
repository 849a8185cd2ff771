/*
 * Requests a samad code for a citizen session within a contracting-party session.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatCreateSamadCodeDto
{
    public string citizenSessionId { get; set; }
    public string cpartySessionId { get; set; }
}
