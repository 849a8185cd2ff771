namespace VelraNo.Application.DTOs.Requests.CenterTariff;

/// <summary>
/// One service to price: a non-K service carries its own price, any other is priced from the K
/// prices times the service's K coefficients.
/// </summary>
public class CalculateCenterServicePriceRequestItemDto
{
    public int ServiceDetailId { get; set; }
    public bool NonKService { get; set; }
    public long? Price { get; set; }
    public long TechnicalKPrice { get; set; }
    public long ProfessionalKPrice { get; set; }
    public long AnesthesiologistKPrice { get; set; }
    public long DentalKPrice { get; set; }
}
