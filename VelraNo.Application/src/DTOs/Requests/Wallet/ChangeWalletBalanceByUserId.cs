/*
 * A wallet posting addressed by user id instead of wallet id, with four extra bool flags that
 * default to false.
 */
namespace VelraNo.Application.DTOs.Requests.Wallet;

public class ChangeWalletBalanceByUserId : ChangeWalletBalanceDto
{
    public int UserId { get; set; }
    public bool InternalRequest { get; set; }
    public bool FixReceptionBalance { get; set; }
    public bool IsReceptionDebt { get; set; }
}
