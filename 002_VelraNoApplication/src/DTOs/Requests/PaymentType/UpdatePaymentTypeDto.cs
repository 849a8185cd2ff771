namespace VelraNo.Application.DTOs.Requests.PaymentType;

public class UpdatePaymentTypeDto
{
    public int Id { get; set; }
}
