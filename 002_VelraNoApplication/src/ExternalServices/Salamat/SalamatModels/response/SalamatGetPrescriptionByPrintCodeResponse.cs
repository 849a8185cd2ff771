namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatGetPrescriptionByPrintCodeResponse
{
    public string Info { get; set; }
}
