/*
 * Reports whether starting a card-terminal payment succeeded, with a message and transaction id.
 */
namespace VelraNo.Application.DTOs.Responses.PcPos;

public class PcPosCreatePaymentResponse
{
    public bool IsSuccessful { get; set; }
    public string Message { get; set; }
    public string TransactionId { get; set; }
}
