/*
 * Bank transaction charging a wallet: bank, wallet, amount and transaction date. The parameterless
 * constructor leaves every member at its default, and the other sets all four. WalletId is
 * nullable even though that constructor takes a plain int.
 */
namespace VelraNo.Application.DTOs.Requests.BankTransaction;

public class CreateBankTransactionForChargeWallet
{
    public CreateBankTransactionForChargeWallet()
    {
    }

    public CreateBankTransactionForChargeWallet(int bankId, int walletId, long amount, DateTime transactionDate)
    {
        BankId = bankId;
        WalletId = walletId;
        Amount = amount;
        TransactionDate = transactionDate;
    }

    public int BankId { get; set; }
    public int? WalletId { get; set; }
    public long Amount { get; set; }
    public DateTime TransactionDate { get; set; }
}
