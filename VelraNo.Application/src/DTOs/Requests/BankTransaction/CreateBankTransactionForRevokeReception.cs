/*
 * Bank transaction for revoking a reception: bank, reception, amount and transaction date.
 */
namespace VelraNo.Application.DTOs.Requests.BankTransaction;

public class CreateBankTransactionForRevokeReception
{
    public int BankId { get; set; }
    public int ReceptionId { get; set; }
    public long Amount { get; set; }
    public DateTime TransactionDate { get; set; }
}
