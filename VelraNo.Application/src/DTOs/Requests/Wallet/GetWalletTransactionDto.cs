/*
 * One wallet transaction as returned, with display names for its bank and user. Unlike the posting
 * request, TransactionDate is not nullable here.
 */
namespace VelraNo.Application.DTOs.Requests.Wallet;

public class GetWalletTransactionDto
{
    public int Id { get; set; }
    public long Amount { get; set; }
    public WalletTransactionType Type { get; set; }
    public string Description { get; set; }
    public DateTime TransactionDate { get; set; }
    public int? BankId { get; set; }
    public string BankName { get; set; }
    public int? ReceptionId { get; set; }
    public int WalletId { get; set; }
    public string UserFullName { get; set; }
}
