namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatCreateCitizenTokenDto
{
    public int nationalNumber { get; set; }
    public int cpartySessionId { get; set; }
}
