namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatPrintOrderResponse
{
    /// <summary>
    /// Held as a string; no other field of the reply is read.
    /// </summary>
    public string print { get; set; }
}
