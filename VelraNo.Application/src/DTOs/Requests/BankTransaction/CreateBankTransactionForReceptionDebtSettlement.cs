/*
 * Bank transaction settling the debt of several receptions together: bank, reception ids, amount
 * and transaction date.
 */
namespace VelraNo.Application.DTOs.Requests.BankTransaction;

public class CreateBankTransactionForReceptionDebtSettlement
{
    public int BankId { get; set; }
    public List<int> ReceptionIds { get; set; }
    public long Amount { get; set; }
    public DateTime TransactionDate { get; set; }
}
