namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCreateCPartySessionResponse
{
    public string Info { get; set; }
}
