using VelraNo.Application.DTOs.Requests.Factor;

namespace VelraNo.Application.DTOs.Responses.Factor;

/// <summary>
/// One purchase factor with its lines and payments.
/// </summary>
public class SinglePurchaseFactorResponse : PurchaseFactorResponse
{
    public List<PurchaseFactorDetailResponse> Details { get; set; } = [];
    public List<FactorPayments> Payments { get; set; } = [];
}
