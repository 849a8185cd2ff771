namespace VelraNo.Application.DTOs.Responses.Factor;

public class PurchaseFactorDetailResponse
{
}
