namespace VelraNo.Application.DTOs.Requests.Factor;

/// <summary>
/// One payment of a sale or purchase factor through a bank.
/// </summary>
public class FactorPayments
{
    public int BankId { get; set; }
    public decimal Amount { get; set; }
}
