namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatCreateReceptionSessionDto
{
    public int nationalNumber { get; set; }
    public string cpartyToken { get; set; }
}
