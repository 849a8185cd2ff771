/*
 * Builds the individual debit and credit lines of a reception's accounting document: a withdrawal
 * from the patient's balance, the doctor's claim for services, refunds to the patient and from a
 * bank or POS account when a reception is cancelled, the insurance share, and the discount. Each
 * builder returns null when there is nothing to post, so a caller can skip that line. Missing
 * patient or insurance names are looked up in the database. Every builder asks
 * GetDefaultActionSubIdAsync for its subsidiary account, which reads the center's coding settings
 * from the cache or the database and falls back to AccountingHelper's default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class ReceptionAccountDocumentService : IReceptionAccountDocumentService, IScopedDependency
{
    /// <summary>
    /// Builds a Debtor line on the patient-balance account. Unlike the other builders it does not
    /// check the amount, so zero or a negative amount still produces a line.
    /// </summary>
    public async Task<AddAccountDocumentDto.TransactionDto?> GetPatientBalanceTransactionAsync(long amount
        , int? patientId
        , int? accountingObjectId
        , string? patientName
        , bool debtSettlement)
    {
        // Without an accounting object there is nothing to post against, so the line is skipped
        // rather than treated as an error.
        if (accountingObjectId == null) return null;

        // A name or an id is needed for the description. If neither is given, this throws instead
        // of writing a description with no name.
        if (patientName == null && patientId == null)
            throw new InvalidOperationException("patientId  cannot be null");

        // If no patient has this id, FirstOrDefaultAsync yields null, and the name then appears as
        // empty text in the description.
        if (patientName == null)
            patientName = await context.Patients.Where(x => x.Id == patientId)
                              .Select(x => x.User.FirstName + " " + x.User.LastName)
                              .FirstOrDefaultAsync();

        // Only the description depends on debtSettlement. The account and the Debtor side stay the
        // same in both cases.
        var transaction = new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            Amount = amount,
            TransactionType = AccountTransactionType.Debtor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.PatientBalance),
            Description = debtSettlement ? $"برداشت از حساب بیمار {patientName} بابت تسویه بدهی پذیرش"
                : $"برداشت از حساب بیمار {patientName} بابت پذیرش"
        };

        return transaction;
    }

    public async Task<AddAccountDocumentDto.TransactionDto?> GetReceptionCostAsync(long amount
        , int accountingObjectId
        , string doctorName)
    {
        // If amount is zero or below, no line is made, and accountingObjectId is not checked here.
        if (amount <= 0) return null;

        var transaction = new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            Amount = amount,
            TransactionType = AccountTransactionType.Creditor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.ReceptionService),
            Description = $"طلب پزشک {doctorName} از مرکز جهت ارائه خدمات"
        };

        return transaction;
    }

    public async Task<AddAccountDocumentDto.TransactionDto?>
        GetRemovingReceptionPatientBalanceTransactionAsync(long amount, int? accountingObjectId,
            int? patientId, string? patientName)
    {
        // Both a positive amount and an accounting object are required, so a cancelled reception
        // with nothing paid yields no refund line.
        if (amount <= 0 || accountingObjectId == null) return null;

        if (patientName == null && patientId == null)
            throw new InvalidOperationException("patient id can not be null");

        if (patientName == null)
            patientName = await context.Patients.Where(x => x.Id == patientId)
                              .Select(x => x.User.FirstName + " " + x.User.LastName)
                              .FirstOrDefaultAsync();
        var transaction = new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            Amount = amount,
            TransactionType = AccountTransactionType.Debtor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.PatientBalance),
            Description = $"بازگشت وجه به بیمار {patientName} بابت ابطال پذیرش"
        };

        return transaction;
    }

    public async Task<AddAccountDocumentDto.TransactionDto?> GetRemovingBankBalanceTransactionAsync
        (long amount, int? accountingObjectId, (string BankName, bool IsPos) bank)
    {
        // The refund is a Creditor line. A POS terminal and a bank account map to different
        // accounting actions, so they can resolve to different subsidiary accounts.
        if (amount <= 0 || accountingObjectId == null) return null;

        var transaction = new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            Amount = amount,
            TransactionType = AccountTransactionType.Creditor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(bank.IsPos
                ? AccountingAction.WithdrawPosTerminalTransactionForReceptionCancellation
                : AccountingAction.WithdrawBankTransactionForReceptionCancellation),
            Description = $" برداشت وجه از حساب {bank.BankName} بابت ابطال پذیرش"
        };

        return transaction;
    }

    public async Task<AddAccountDocumentDto.TransactionDto?> GetInsuranceShareTransactionAsync(int? insuranceId
        , long insuranceShare
        , int? accountingObjectId
        , string? insuranceName)
    {
        // If insuranceShare is zero or below, or no accounting object is given, null is returned
        // before any name lookup.
        if (insuranceShare <= 0 || accountingObjectId == null) return null;

        if (insuranceName == null && insuranceId == null)
            throw new InvalidOperationException("insurance id cannot be null");
        // The name is read from Insurances only when the caller did not pass one. An unknown id
        // leaves it null.
        if (insuranceName == null)
            insuranceName = await context.Insurances.Where(x => x.Id == insuranceId).Select(x => x.Name)
                .FirstOrDefaultAsync();
        var transaction = new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            Amount = insuranceShare,
            TransactionType = AccountTransactionType.Debtor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.InsuranceShareOfReception),
            Description = $"سهم بیمه {insuranceName} از پذیرش"
        };

        return transaction;
    }

    public async Task<AddAccountDocumentDto.TransactionDto?> GetDiscountTransactionAsync(long discount)
    {
        if (discount <= 0) return null;

        // No AccountingObjectId is set, so the discount line is posted only against the subsidiary
        // account.
        var transaction = new AddAccountDocumentDto.TransactionDto
        {
            Amount = discount,
            TransactionType = AccountTransactionType.Debtor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.DiscountedReception),
            Description = "تخفیف پذیرش"
        };

        return transaction;
    }

    /// <summary>
    /// Settings are per center, because the cache key and the query both use the clinic and office
    /// ids from centerService.
    /// </summary>
    public async Task<int> GetDefaultActionSubIdAsync(AccountingAction action)
    {
        var center = centerService.GetCenterId();
        var cacheKey = $"C-{center.ClinicId}:O-{center.OfficeId}-AccountDocumentCodingSettings";
        // When the key is found in the cache, settings comes from it and the database is not
        // queried.
        var cachedItems = cacheService.TryGetValue<List<AccountDocumentCodingSetting>>(cacheKey, out var settings);
        if (!cachedItems)
        {
            // Takes the coding-settings list of the first CenterSettings row that matches this
            // center and stores it under the key with the lifetime argument 2.
            settings = await context.CenterSettings.AsNoTracking().FilterCenter(center)
                .Select(x => x.AccountDocumentCodingSettings)
                .FirstOrDefaultAsync();
            cacheService.Set(cacheKey, settings, 2);
        }

        // Finds the first setting whose TransactionType equals the requested action. If settings
        // is null or has no match, the result is null.
        var defaultAccount = settings?.Find(x => x.TransactionType == action);

        // A configured subsidiary account takes precedence, and any other action uses
        // AccountingHelper's built-in default. So this always returns an id.
        return defaultAccount != null
            ? defaultAccount.SubsidiaryAccountId
            : AccountingHelper.GetDefaultActionSubId(action);
    }
}
