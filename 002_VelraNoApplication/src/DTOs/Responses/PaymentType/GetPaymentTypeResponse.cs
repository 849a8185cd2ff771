namespace VelraNo.Application.DTOs.Responses.PaymentType;

public class GetPaymentTypeResponse
{
}
