namespace VelraNo.Application.DTOs.Requests.Factor;

public class SearchPurchaseFactorParams
{
}
