/*
 * Optional filters for listing wallet transactions: a date range with separate optional times of
 * day, a user, a type, a reception, and nullable paging values.
 */
namespace VelraNo.Application.DTOs.Requests.Wallet;

public class GetWalletTransactionsParams
{
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public TimeSpan? FromTime { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public int? UserId { get; set; }
    public WalletTransactionType? Type { get; set; }
    public int? ReceptionId { get; set; }
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
}
