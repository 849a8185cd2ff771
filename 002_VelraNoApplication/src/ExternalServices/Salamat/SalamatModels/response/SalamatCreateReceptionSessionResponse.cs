namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCreateReceptionSessionResponse
{
    public string Info { get; set; }
}
