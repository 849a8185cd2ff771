/*
 * A wallet posting addressed by wallet id, which may be null.
 */
namespace VelraNo.Application.DTOs.Requests.Wallet;

public class ChangeWalletBalanceByWalletIdDto : ChangeWalletBalanceDto
{
    public int? WalletId { get; set; }
}
