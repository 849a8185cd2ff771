namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCreateCPartySessionResponse
{
    public bool IsTwoStep { get; set; }
    public string SessionId { get; set; }
}
