/*
 * Opens a reception session for a national number using a contracting-party token.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatCreateReceptionSessionDto
{
    public string nationalNumber { get; set; }
    public string cpartyToken { get; set; }
}
