namespace VelraNo.Application.DTOs.Requests.SepPcPos;

/// <summary>
/// Body of the Sep cloud call that starts a payment on a card reader. ResNum and Identifier carry
/// the caller's transaction id; the amount travels as text.
/// </summary>
public class SepPcPosCreatePaymentDto
{
    public string Amount { get; set; }
    public string ResNum { get; set; }
    public string Identifier { get; set; }
    public SepTransactionType TransactionType { get; set; }
    public SepAccountType AccountType { get; set; }
    public string TerminalID { get; set; }
}
