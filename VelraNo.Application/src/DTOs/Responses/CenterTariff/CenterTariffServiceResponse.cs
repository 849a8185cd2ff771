namespace VelraNo.Application.DTOs.Responses.CenterTariff;

/// <summary>
/// A service of a center tariff with its price and K prices.
/// </summary>
public class CenterTariffServiceResponse
{
    public int Id { get; set; }
    public int CenterTariffId { get; set; }
    public int ServiceDetailId { get; set; }
    public string ServiceDetailTitle { get; set; }
    public string ServiceDetailNationalCode { get; set; }
    public long Price { get; set; }
    public long TechnicalKPrice { get; set; }
    public long ProfessionalKPrice { get; set; }
    public long AnesthesiologistKPrice { get; set; }
    public long DentalKPrice { get; set; }
    public bool NonKService { get; set; }
}
