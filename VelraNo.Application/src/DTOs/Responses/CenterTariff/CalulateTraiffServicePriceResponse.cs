/*
 * Carries a computed price for one service detail, with its name, a NonKService flag, and the
 * technical, professional, anesthesiologist and dental K costs.
 */
namespace VelraNo.Application.DTOs.Responses.CenterTariff;

public class CalulateTraiffServicePriceResponse
{
    public string ServiceName { get; set; }
    public int ServiceDetailId { get; set; }
    public long Price { get; set; }
    public bool NonKService { get; set; }
    public long TechnicalKCost { get; set; }
    public long ProfessionalKCost { get; set; }
    public long AnesthesiologistKCost { get; set; }
    public long DentalKCost { get; set; }
}
