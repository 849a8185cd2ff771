namespace VelraNo.Application.DTOs.Requests.Wallet;

/// <summary>
/// What every wallet posting carries, by wallet id or by user: a positive amount, Increase or
/// Decrease, and an optional bank of the current center. TransactionDate must be set.
/// </summary>
public class ChangeWalletBalanceDto
{
    public long Amount { get; set; }
    public WalletTransactionType Type { get; set; }
    public int? BankId { get; set; }
    public DateTime? TransactionDate { get; set; }
    public string Description { get; set; }
    public int? AccountDocumentId { get; set; }
    public int? ReceptionId { get; set; }
    /// <summary>
    /// Read only for a Decrease: the money goes back to the person instead of being spent.
    /// </summary>
    public bool RefundToUser { get; set; }
}
