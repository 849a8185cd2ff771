namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCpartyOtpResponse
{
    public string Info { get; set; }
}
