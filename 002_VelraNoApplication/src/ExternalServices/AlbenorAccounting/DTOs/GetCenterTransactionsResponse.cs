namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public class GetCenterTransactionsResponse
{
}
