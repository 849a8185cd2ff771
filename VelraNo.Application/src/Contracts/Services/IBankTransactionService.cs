using VelraNo.Application.DTOs.Requests.BankTransaction;
using VelraNo.Application.DTOs.Responses.BankTransaction;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services
{
    /// <summary>
    /// Bank transactions: deposits and withdrawals tied to receptions, wallet charges and
    /// transfers, plus their rollbacks, paged listing and export.
    /// </summary>
    public interface IBankTransactionService
    {
        Task<PagedList<GetBankTransactionListResponse>> GetTransactionSummaryAsync(
            GetBankTransactionListParams request);

        /// <summary>
        /// Takes the same filter parameters as the paged queries but returns a stream instead of a
        /// page.
        /// </summary>
        Task<MemoryStream> GetExportToExcelAsync(GetBankTransactionListParams request);

        /// <summary>
        ///     واریز به حساب مبدا از بابت پذیرش جدید
        /// </summary>
        Task DepositForReceptionAsync(CreateBankTransactionForCreateReception request, bool saveNow = false);

        /// <summary>
        /// Every write method here defaults saveNow to false, so a caller that omits it does not
        /// ask for an immediate save.
        /// </summary>
        Task DepositForReceptionDebtSettlementAsync(CreateBankTransactionForReceptionDebtSettlement request,
            bool saveNow = false);

        /// <summary>
        ///     واریز به حساب مبدا از بابت شارژ کیف پول
        /// </summary>
        Task DepositForChargeWalletAsync(CreateBankTransactionForChargeWallet request, bool saveNow = false);

        /// <summary>
        ///     واریز به حساب مبدا از بابت انتقال از حساب بانکی
        /// </summary>
        Task DepositFromTransferAsync(CreateBankTransactionForTransferFromBank request, bool saveNow = false);

        /// <summary>
        ///     برداشت از حساب مبدا برای حذف پذیرش
        /// </summary>
        Task WithdrawForRevokeReceptionAsync(CreateBankTransactionForRevokeReception request, bool saveNow = false);

        /// <summary>
        /// fixReceptionBalance and saveNow both default to false. receptionId is the only value
        /// that identifies what is rolled back.
        /// </summary>
        Task RollBackReceptionTransactionAsync(int receptionId, bool fixReceptionBalance = false, bool saveNow = false);
        Task RollBackAccountDocumentTransactionAsync(int accountDocumentId, bool saveNow = false);
        /// <summary>
        /// Same parameter and page type as GetTransactionSummaryAsync.
        /// </summary>
        Task<PagedList<GetBankTransactionListResponse>> GetAsync(GetBankTransactionListParams request);

        /// <summary>
        ///     حذف تراکنش شارژ کیف پول
        /// </summary>
        /// <param name="walletId">شناسه کیف پول</param>
        /// <param name="bankId">شناسه حساب بانکی</param>
        /// <param name="time">ساعت ثبت تراکنش</param>
        Task RollBackChargeWalletTransactionAsync(int walletId, int bankId, DateTime time, bool saveNow = false);

        /// <summary>
        /// Withdrawal side of fixing a reception balance. Compare the fixReceptionBalance flag on
        /// RollBackReceptionTransactionAsync.
        /// </summary>
        Task WithdrawForFixingReceptionBalanceAsync(CreateBankTransactionForFixingReceptionBalance request,
            bool saveNow = false);
    }
}
