/*
 * Bank transaction for fixing a reception's balance: bank, reception, amount and transaction date.
 */
namespace VelraNo.Application.DTOs.Requests.BankTransaction;

public class CreateBankTransactionForFixingReceptionBalance
{
    public int BankId { get; set; }
    public int ReceptionId { get; set; }
    public long Amount { get; set; }
    public DateTime TransactionDate { get; set; }
}
