namespace VelraNo.Application.DTOs.Responses.Factor;

public class SaleFactorResponse
{
    public class CustomerDetail
    {
    }
}
