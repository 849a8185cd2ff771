/*
 * The result of saving a Salamat order: a tracking code and the messages returned.
 */
namespace VelraNo.Application.DTOs.Responses.SalamatUi;

public class SaveSalamatOrderResponse
{
    public string TrackingCode { get; set; }
    public List<string> Messages { get; set; }
}
