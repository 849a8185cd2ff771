namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatSavePrescriptionResponse
{
    /// <summary>
    /// Only the tracking code and the message are read from the reply.
    /// </summary>
    public string trackingCode { get; set; }
    public Message message { get; set; }
}
