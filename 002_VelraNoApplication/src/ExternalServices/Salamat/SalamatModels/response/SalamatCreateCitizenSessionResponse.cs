namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCreateCitizenSessionResponse
{
    public string Info { get; set; }
}
