namespace VelraNo.Application.DTOs.Requests.PaymentType;

public class CreatePaymentTypeDto
{
}
