namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatSendOtpDto
{
    public int cpartySessionId { get; set; }
    public string otp { get; set; }
}
