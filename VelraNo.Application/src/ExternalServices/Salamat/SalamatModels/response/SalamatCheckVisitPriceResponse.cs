/*
 * Reply carrying a visit price as a long whole number.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCheckVisitPriceResponse
{
    public long price { get; set; }
}
