/*
 * Sends a one-time code, held as an int, for a contracting-party session.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatSendOtpDto
{
    public string cpartySessionId { get; set; }
    public int otp { get; set; }
}
