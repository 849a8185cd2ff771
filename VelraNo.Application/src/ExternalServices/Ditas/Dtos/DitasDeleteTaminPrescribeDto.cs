/*
 * Holds PrescUid and ShNezam, plus a required otpCode, for a Tamin prescription deletion.
 */
namespace VelraNo.Application.ExternalServices.Ditas.Dtos;
public class DitasDeleteTaminPrescribeDto
{
    public string? PrescUid { get; set; }
    public string? ShNezam { get; set; }
    public string otpCode { get; set; } = null!;
}
