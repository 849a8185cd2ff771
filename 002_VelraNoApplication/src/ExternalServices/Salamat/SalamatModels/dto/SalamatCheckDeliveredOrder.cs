namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;

public class SalamatCheckDeliveredOrder
{
    public int cpartySessionId { get; set; }
    public int citizenSessionId { get; set; }
    public string trackingCode { get; set; }
    public string subInfoWrapper { get; set; }
}
