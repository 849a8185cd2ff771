namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatSavePrescriptionResponse
{
    public string Info { get; set; }
}
