namespace VelraNo.Application.DTOs.Requests.BankTransaction;

public class CreateBankTransactionForChargeWallet
{
    public int BankId { get; set; }
    public int? WalletId { get; set; }
    public long Amount { get; set; }
    public DateTime TransactionDate { get; set; }
}
