/*
 * Prices for a reception's services; ServicesPrice starts as an empty list, VisitPrice may be null
 * and Message carries text.
 */
namespace VelraNo.Application.DTOs.Responses.SalamatUi;

public class ReceptionServicesPriceResponse
{
    public long? VisitPrice { get; set; }
    public string Message { get; set; }
    public List<SalamatServiceInfoForPriceResponse> ServicesPrice { get; set; } = new();
}
