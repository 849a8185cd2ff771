namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatGetPrescriptionByPrintCodeDto
{
    public int citizenSessionId { get; set; }
    public int cpartySessionId { get; set; }
    public string printCode { get; set; }
}
