namespace VelraNo.Application.DTOs.Responses.SalamatUi;

public class SaveSalamatOrderResponse
{
    public string TrackingCode { get; set; }
    public string Messages { get; set; }
}
