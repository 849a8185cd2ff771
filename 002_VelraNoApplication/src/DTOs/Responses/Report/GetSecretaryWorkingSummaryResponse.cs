namespace VelraNo.Application.DTOs.Responses.Report;

public class GetSecretaryWorkingSummaryResponse
{
    public int ReceptionCount { get; set; }
    public int RevokedReceptionCount { get; set; }
    public long ReceivedAmount { get; set; }
}
