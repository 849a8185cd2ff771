using VelraNo.Application.DTOs.Requests.Factor;

namespace VelraNo.Application.DTOs.Responses.Factor;

/// <summary>
/// One sale factor with its lines and payments.
/// </summary>
public class SingleSaleFactorResponse : SaleFactorResponse
{
    public List<SaleFactorDetailResponse> SaleFactorDetails { get; set; } = [];
    public List<FactorPayments> Payments { get; set; } = [];
}
