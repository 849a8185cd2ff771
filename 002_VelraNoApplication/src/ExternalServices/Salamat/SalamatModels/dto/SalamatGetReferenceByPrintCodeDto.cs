namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatGetReferenceByPrintCodeDto
{
    public int citizenSessionId { get; set; }
    public string printCode { get; set; }
    public int cpartySessionId { get; set; }
}
