/*
 * Edits only the bank, description and date of the transaction with this Id. This request has no
 * amount or type.
 */
namespace VelraNo.Application.DTOs.Requests.Wallet;

public class UpdateWalletTransactionDto
{
    public int? BankId { get; set; }
    public int Id { get; set; }
    public string Description { get; set; }
    public DateTime TransactionDate { get; set; }
}
