/*
 * Adds Id to Name to pick the payment type to change.
 */
namespace VelraNo.Application.DTOs.Requests.PaymentType;

public class UpdatePaymentTypeDto : CreatePaymentTypeDto
{
    public int Id { get; set; }
}
