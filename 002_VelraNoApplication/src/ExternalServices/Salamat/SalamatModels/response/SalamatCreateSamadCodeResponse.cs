namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCreateSamadCodeResponse
{
    public string Info { get; set; }
}
