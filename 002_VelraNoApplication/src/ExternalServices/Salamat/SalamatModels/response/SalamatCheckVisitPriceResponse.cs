namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCheckVisitPriceResponse
{
    public string Info { get; set; }
}
