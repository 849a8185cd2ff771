namespace VelraNo.Application.DTOs.Requests.Wallet;

public class ChangeWalletBalanceByWalletIdDto
{
    public int? WalletId { get; set; }
    public string? Type { get; set; }
    public DateTime TransactionDate { get; set; }
    public long Amount { get; set; }
    public string Description { get; set; }
    public int? AccountDocumentId { get; set; }
    public int BankId { get; set; }
    public int ReceptionId { get; set; }
    public bool RefundToUser { get; set; }
}
