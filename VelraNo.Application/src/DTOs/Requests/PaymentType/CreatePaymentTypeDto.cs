/*
 * A new payment type needs only a Name.
 */
namespace VelraNo.Application.DTOs.Requests.PaymentType;

public class CreatePaymentTypeDto
{
    public string Name { get; set; }
}
