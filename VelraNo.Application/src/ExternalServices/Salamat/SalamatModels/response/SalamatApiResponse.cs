/*
 * Generic envelope pairing a result code and message with a payload of type T.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatApiResponse<T>
{
    public int ResCode { get; set; }
    public string ResMessage { get; set; }
    public T Info { get; set; }
}
