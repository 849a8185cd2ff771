namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatCreateSamadCodeDto
{
    public int citizenSessionId { get; set; }
    public int cpartySessionId { get; set; }
}
