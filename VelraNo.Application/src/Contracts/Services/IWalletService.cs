/*
 * Contract for user wallets: create, balance reads by wallet or by user, balance changes that
 * return a long, paged transactions, rollback of one transaction or of a reception's transactions,
 * recalculation, reset and bulk conversion jobs.
 */
using VelraNo.Application.DTOs.Requests.Wallet;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IWalletService
{
    /// <summary>
    /// balance defaults to 0 and centerInfo to null, so a wallet can be created from the user id
    /// alone.
    /// </summary>
    Task<int> CreateAsync(int userId, long balance = 0, BaseCenterDto centerInfo = null);
    Task<long> GetBalanceAsync(int walletId);
    Task<long> GetBalanceByUserIdAsync(int userId);
    Task<bool> UserHasWalletAsync(int userId, BaseCenterDto centerInfo = null);
    Task<long> UpdateBalanceAsync(ChangeWalletBalanceByWalletIdDto request);
    Task<long> UpdateBalanceByUserIdAsync(ChangeWalletBalanceByUserId request, BaseCenterDto centerInfo = null, int? creatorId = default);
    Task ConvertAccountingBalanceToWalletAsync();
    Task<PagedList<GetWalletTransactionDto>> GetTransactionsAsync(GetWalletTransactionsParams request);
    /// <summary>
    /// The flags default to saveNow true and fromUser false, while the reception rollback below
    /// defaults both of its flags to false.
    /// </summary>
    Task RollBackTransactionAsync(int id, bool saveNow = true, bool fromUser = false);
    Task RollBackReceptionTransactionAsync(int receptionId, bool fixReceptionBalance = false, bool saveNowWallet = false);
    Task<long> RecalculateAndUpdateBalanceAsync(int userId, BaseCenterDto centerInfo = null);
    Task DeleteReceptionDebtAsync(int userId,int[] receptionIds);
    Task ConvertReceptionBalanceAsync();
    Task UpdateTransactionAsync(UpdateWalletTransactionDto request);
    Task<long> ResetAsync(ResetWalletDto request);
}
