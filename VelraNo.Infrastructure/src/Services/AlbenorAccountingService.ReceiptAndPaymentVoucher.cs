/*
 * Builds a balanced two-line, confirmed final accounting document for a receipt into, or a payment
 * out of, a bank accounting object on behalf of a party object. It sends the document to the
 * external accounting API and returns the new document id. The method first reads both names, then
 * checks that the bank object matches the request's clinic and office and has a bank. It then
 * chooses the debit and credit sides from PayToBank. Only for payments into the bank does it
 * afterwards try to increase the wallet of the user linked to the party, by the same amount.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Wallet;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.License;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    /// <summary>
    /// The request must not be null. If the bank lookup fails, BadRequestException is thrown before
    /// anything is sent to the API.
    /// </summary>
    public async Task<int> AddAccountDocumentByReceiptAndPayment(ReceiptAndPaymentRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Both names are read before the bank check, so they are looked up even when that check
        // rejects the request.
        var pName = await GetAccountingObjectNameAsync(request.AccountingObjectId);

        var bName = await GetAccountingObjectNameAsync(request.BankAccountingObjectId);

        #region preparing

        // CustomType is 2 when PayToBank is set and 8 otherwise. Checks carry only the cheque ids
        // taken from the request's cheques.
        var newRequest = new AccountingAddAccountDocumentModel.Request
        {
            FinancialYearId = request.FinancialYearId,
            Transactions = [],
            Type = AccountingDocumentType.Final,
            Status = AccountDocumentStatus.Confirmed,
            RegisterDate = request.RegisterDate,
            Description = request.PayToBank
                ? $"اعلامیه دریافت از {pName} ,واریز به حساب {bName}"
                : $"اعلامیه پرداخت به {pName} از حساب {bName}",
            CreatorId = _userService.CurrentUserId().ToString(),
            CustomType = request.PayToBank ? 2 : 8,
            Checks = request.Cheques
                .Select(x => new AccountingAddAccountDocumentModel.Request.CheckDto(x.ChequeId)).ToList(),
        };

        // In both directions the bank line uses the default subsidiary for the income-bank action,
        // and the party line uses the one for the creditor/debtor action.
        var editIncomeBankSubsidiary =
            AccountingHelper.GetDefaultActionSubId(AccountingAction.SaveIncomeBankDocument);

        var editCreditorDebtorSID =
            AccountingHelper.GetDefaultActionSubId(AccountingAction.SaveCrediorDebtorDocument);

        // The bank object must belong to the request's clinic and office and have a non-null
        // BankId. Otherwise the request is rejected just below.
        var bankLedger = await _context.AccountingObjects.AnyAsync(x =>
            x.AccountingObjectId == request.BankAccountingObjectId &&
            x.ClinicId == request.ClinicId && x.OfficeId == request.OfficeId && x.BankId != null);

        if (!bankLedger)
            throw new BadRequestException("حساب تفضیل بانک یافت نشد");

        if (request.PayToBank)
        {
            // واریز به حسابمون
            newRequest.Transactions = new List<AccountingAddAccountDocumentModel.Request.TransactionDto>()
            {
                new()
                {
                    // Into the bank: the bank is debited and the party is credited with the same
                    // Amount, so the document balances. For example, Amount 500 gives a 500 debit
                    // on the bank and a 500 credit on the party.
                    AccountingObjectId = request.BankAccountingObjectId,
                    Amount = request.Amount,
                    TransactionType = AccountTransactionType.Debtor,
                    SubsidiaryAccountId = editIncomeBankSubsidiary,
                    Description = $"تراکنش واریز به حساب {bName} بابت {request.Reason}",
                },
                new()
                {
                    AccountingObjectId = request.AccountingObjectId,
                    Amount = request.Amount,
                    TransactionType = AccountTransactionType.Creditor,
                    SubsidiaryAccountId = editCreditorDebtorSID,
                    Description = $"تراکنش واریز به حساب {bName} بابت {request.Reason}",
                }
            };
        }
        else
        {
            // واریز به حسابِ طرف مقابل
            newRequest.Transactions = new List<AccountingAddAccountDocumentModel.Request.TransactionDto>()
            {
                new()
                {
                    // Out of the bank, the sides are reversed: the bank is credited and the party
                    // debited. Both line descriptions name the party instead of the bank.
                    AccountingObjectId = request.BankAccountingObjectId,
                    Amount = request.Amount,
                    TransactionType = AccountTransactionType.Creditor,
                    SubsidiaryAccountId = editIncomeBankSubsidiary,
                    Description = $"تراکنش واریز به حساب {pName} بابت {request.Reason}",
                },
                new()
                {
                    AccountingObjectId = request.AccountingObjectId,
                    Amount = request.Amount,
                    TransactionType = AccountTransactionType.Debtor,
                    SubsidiaryAccountId = editCreditorDebtorSID,
                    Description = $"تراکنش واریز به حساب {pName} بابت {request.Reason}",
                }
            };
        }

        #endregion

        await SetAccessToken(newRequest);

        // If this call throws, the method exits before any wallet change is attempted.
        var saveResponse = await _accountingApi.AddAccountDocumentAsync(newRequest);

        if (request.PayToBank)
        {
            // Only a party object with a non-null UserId matches, so UserId.Value below always has
            // a value.
            var userId = await _context.AccountingObjects
                .Where(x => x.UserId != null && x.AccountingObjectId == request.AccountingObjectId).Select(x =>
                    new
                    {
                        x.UserId
                    }).FirstOrDefaultAsync();

            // With no linked user, the saved document id is returned and the wallet is left
            // unchanged.
            if (userId == null) return saveResponse.AccountDocumentId;

            // This reads the BankId recorded on the wallet transaction. Unlike the earlier check,
            // this query does not filter by clinic or office.
            var bankId = await _context.AccountingObjects
                .Where(x => x.AccountingObjectId == request.BankAccountingObjectId)
                .Select(x => x.BankId)
                .FirstOrDefaultAsync();

            // Any exception from the wallet update is caught and discarded. The document stays
            // saved and its id is returned whether or not the wallet changed.
            try
            {
                await _walletService.UpdateBalanceByUserIdAsync(new ChangeWalletBalanceByUserId()
                {
                    UserId = userId.UserId.Value,
                    Description = request.Reason,
                    Amount = request.Amount,
                    TransactionDate = request.RegisterDate,
                    Type = WalletTransactionType.Increase,
                    BankId = bankId,
                    AccountDocumentId = saveResponse.AccountDocumentId
                });
            }
            catch
            {
                // ignored
            }
        }

        return saveResponse.AccountDocumentId;
    }
}
