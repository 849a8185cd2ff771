/*
 * Builds the transaction lines of an internal accounting voucher for a reception: a patient wallet
 * payment, a patient debt settlement, doctor and assistant fee credits, and the medical-service
 * sale line. Each line builder returns a new TransactionDto with Detailed account type and a main
 * account type taken from the internal-voucher form entry. None of them awaits anything, so the
 * async signatures only wrap a ready result. The sale line is either a given credit amount or the
 * net of credits minus debits over other lines. Two further helpers read the internal voucher's
 * settings for un-finalize and the id of a default config for an action.
 */
#region

using DNTCommon.Web.Core;
using HtmlAgilityPack;
using VelraNo.Application;
using VelraNo.Application.Contracts.Persistence.Accounting;
using VelraNo.Application.Contracts.Persistence.Accounting.Item;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Responses.Accounting;
using VelraNo.Application.DTOs.Responses.Base;
using VelraNo.Domain.Accounting.Constants;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.License.Extensions;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Constants.Application;
using VelraNo.Shared.Exceptions;

#endregion

namespace VelraNo.Infrastructure.Services;

public partial class ReceptionAccountDocumentService : IReceptionAccountDocumentService, IScopedDependency
{
    #region Transaction Methods

        /// <summary>
        /// No TransactionType is set, so the line keeps the DTO's default and the caller decides
        /// its side. A null accountingObjectId marks the object to be created, and any id picks an
        /// existing one from the list.
        /// </summary>
        private async Task<AddAccountDocumentDto.TransactionDto> GetPaidFromPatientWalletTransaction(long amount,
            int? accountingObjectId, string patientName = null, int? patientId = null, bool debtSettlement = false)
        {
            return new AddAccountDocumentDto.TransactionDto
            {
                Amount = amount,
                AccountType = AccountType.Detailed,
                MainAccountType = AccountTurn.سند_حسابداری_داخلی
                    .GetFirst<int>(),
                AccountingObjectId = accountingObjectId,
                Description = $"پرداخت از کیف پول '{patientName}'",
                AccountingObjType = accountingObjectId is null
                    ? AccountingObjType.Create
                    : AccountingObjType.FromList
            };
        }

        /// <summary>
        /// Built the same way as the wallet line, with no TransactionType set. A null
        /// accountingObjectId means Create, and any other value means FromList.
        /// </summary>
        private async Task<AddAccountDocumentDto.TransactionDto> GetPatientDebtSettlementTransaction(
            long amount,
            int? accountingObjectId,
            string patientName = null,
            int? patientId = null)
        {
            return new AddAccountDocumentDto.TransactionDto
            {
                Amount = amount,
                AccountType = AccountType.Detailed,
                MainAccountType = AccountTurn.سند_حسابداری_داخلی
                    .GetFirst<int>(),
                AccountingObjectId = accountingObjectId,
                Description = $"تسویه حساب بیمار '{patientName}'",
                AccountingObjType = accountingObjectId is null
                    ? AccountingObjType.Create
                    : AccountingObjType.FromList
            };
        }

        /// <summary>
        /// Always a credit line. The doctor's accounting object must already exist, since the id is
        /// non-nullable and the line is marked FromList.
        /// </summary>
        private async Task<AddAccountDocumentDto.TransactionDto> GetDoctorFeeTransaction(long amount,
            int accountingObjectId, string doctorName)
        {
            return new AddAccountDocumentDto.TransactionDto()
            {
                TransactionType = AccountTransactionType.Credit,
                Amount = amount,
                AccountType = AccountType.Detailed,
                MainAccountType = AccountTurn.سند_حسابداری_داخلی
                    .GetFirst<int>(),
                AccountingObjectId = accountingObjectId,
                Description = $"پرداختی درمان به پزشک '{doctorName}'",
                AccountingObjType = AccountingObjType.FromList
            };
        }

        /// <summary>
        /// Mirrors the doctor fee line for an assistant: always a credit line against an existing
        /// accounting object.
        /// </summary>
        private async Task<AddAccountDocumentDto.TransactionDto> GetAssistantFeeTransaction(long amount,
            int accountingObjectId, string assistantName)
        {
            return new AddAccountDocumentDto.TransactionDto()
            {
                TransactionType = AccountTransactionType.Credit,
                Amount = amount,
                AccountType = AccountType.Detailed,
                MainAccountType = AccountTurn.سند_حسابداری_داخلی
                    .GetFirst<int>(),
                AccountingObjectId = accountingObjectId,
                Description = $"پرداختی درمان به معاون '{assistantName}'",
                AccountingObjType = AccountingObjType.FromList
            };
        }

        /// <summary>
        /// The amount is the net balance of the given lines. For example, credits of 500 and 200
        /// with one debit of 300 give 400. Lines of any other transaction type count in neither
        /// sum. The result goes negative when debits exceed credits. No TransactionType is set on
        /// the result.
        /// </summary>
        private async Task<AddAccountDocumentDto.TransactionDto> GetSaleTransaction(List<AddAccountDocumentDto.TransactionDto> transactions)
        {
            return new AddAccountDocumentDto.TransactionDto
            {
                Amount = transactions.Where(a => a.TransactionType == AccountTransactionType.Credit).Sum(a => a.Amount) - transactions.Where(a => a.TransactionType == AccountTransactionType.Debit).Sum(a => a.Amount),
                AccountType = AccountType.Detailed,
                MainAccountType = AccountingConstants.FormsType.سند_حسابداری_داخلی
                    .GetFirst<int>(),
                AccountingObjectSubId = (int)DefaultSaleService.Service,
                Description = $"فروش خدمات پزشکی",
                AccountingObjType = AccountingObjType.Create
            };
        }

        /// <summary>
        /// Unlike the overload above, this version takes the amount as given and marks the line as
        /// a credit explicitly.
        /// </summary>
        private async Task<AddAccountDocumentDto.TransactionDto> GetSaleTransaction(long saleAmount)
        {
            return new AddAccountDocumentDto.TransactionDto
            {
                AccountType = AccountType.Detailed,
                MainAccountType = AccountingConstants.FormsType.سند_حسابداری_داخلی
                    .GetFirst<int>(),
                TransactionType = AccountTransactionType.Credit,
                Amount = saleAmount,
                Description = $"فروش خدمات پزشکی",
                AccountingObjType = AccountingObjType.Create,
                AccountingObjectSubId = (int)DefaultSaleService.Service,
            };
        }

        /// <summary>
        /// Returns all three flags as false when the setting is not set. Otherwise debtor or
        /// creditor follows the setting's transaction type, and banking is true when a bank is
        /// assigned. For example, a set creditor setting with a bank gives (false, true, true).
        /// </summary>
        private async Task<(bool debtor, bool creditor, bool banking)> AutoAddAccSetting()
        {
            var accSetting = await accSettingService.FindByFormTypeAsync(AccountTurn.سند_حسابداری_داخلی.GetFirst<int>(), AccountingAction.Un_Finalize);
            var isSetted = accSettingService.IsSetted(accSetting);

            return (isSetted && accSetting.TransactionType == TransactionType.بدهکار, isSetted && accSetting.TransactionType == TransactionType.بستانکار, isSetted && accSetting.BankId is not null);
        }



    /// <summary>
    /// Looks up the default config for the internal-voucher form and the given action without
    /// tracking. It returns that config's Id, or 0 when no config matches.
    /// </summary>
    private async Task<int> GetDefaultActionSubIdAsync(AccountingAction action)
    {
        var defaultConfig = await accountingDefaultConfigService.FirstOrDefaultAsNoTrackingAsync(a => a.FormType == AccountTurn.سند_حسابداری_داخلی.GetFirst<int>() && a.Action == action);
        return defaultConfig?.Id ?? 0;

    }


    #endregion
}
