namespace VelraNo.Application.DTOs.Requests.Wallet;

public class ChangeWalletBalanceByUserId
{
    public DateTime TransactionDate { get; set; }
    public long Amount { get; set; }
    public string Description { get; set; }
    public int UserId { get; set; }
    public string? Type { get; set; }
    public bool InternalRequest { get; set; }
    public int ReceptionId { get; set; }
    public bool FixReceptionBalance { get; set; }
    public int? AccountDocumentId { get; set; }
    public int BankId { get; set; }
    public bool RefundToUser { get; set; }
    public bool IsReceptionDebt { get; set; }
}
