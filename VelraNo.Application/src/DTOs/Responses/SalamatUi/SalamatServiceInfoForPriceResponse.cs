/*
 * One service's price check: its title, national code, whether it is allowed, and the price as the
 * Salamat response model Calculated.
 */
using VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

namespace VelraNo.Application.DTOs.Responses.SalamatUi;

public class SalamatServiceInfoForPriceResponse
{
    public string Title { get; set; }
    public bool IsAllowed { get; set; }
    public string NationalCode { get; set; }
    public Calculated Price { get; set; }
}
