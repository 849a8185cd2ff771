namespace VelraNo.Application.DTOs.Responses.BankTransaction;

/// <summary>
/// One bank transaction of the list, with its bank, reception ids and the people behind it.
/// </summary>
public class GetBankTransactionListResponse
{
    public int Id { get; set; }
    public int BankId { get; set; }
    public string BankName { get; set; }
    public long Amount { get; set; }
    public BankTransactionType Type { get; set; }
    public string Description { get; set; }
    public DateTime TransactionDate { get; set; }
    public int? AccountDocumentId { get; set; }
    public int? WalletId { get; set; }
    public List<BankTransactionReceptionId> ReceptionIds { get; set; }
    public string PersonFullName { get; set; }
    public string CreatorFullName { get; set; }

    /// <summary>
    /// The deposits and withdrawals of one bank over the listed transactions.
    /// </summary>
    public record BankSummaryReport(int BankId, string BankName, long DepositAmount, long WithdrawAmount);
}
