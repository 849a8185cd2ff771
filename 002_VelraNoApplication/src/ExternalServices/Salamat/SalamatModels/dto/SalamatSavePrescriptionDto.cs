namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatSavePrescriptionDto
{
    public int citizenSessionId { get; set; }
    public int cpartySessionId { get; set; }
    public string samadCode { get; set; }
    public string subscriptions { get; set; }
    public string referenceFeedback { get; set; }
}
