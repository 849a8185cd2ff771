/*
 * Credentials body that opens a contracting-party session with a username and password.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatCreateCPartySessionDto
{
    public string cpartyUsername { get; set; }
    public string cpartyPassword { get; set; }
}
