/*
 * Builds accounting vouchers for clinic receptions and sends them to the external accounting
 * service. It records which receptions a voucher covers as ReceptionAccountDocument link rows.
 * CreateConsolidatedAccountDocumentAsync selects receptions by ids or by a date range, then
 * narrows them with center settings. It creates one consolidated voucher through
 * AddAccountDocumentAsync and links every selected reception to it.
 * RevokeNoneConsolidatedReceptionAsync and ReCreateConsolidatedAccountDocumentAsync undo or
 * rebuild those links and delete the old remote vouchers. The private helpers build single
 * transaction lines for patient, insurance, discount and bank accounts.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.ReceptionAccountDocument;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using DeleteAccountDocumentModel = VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingDeleteAccountDocumentModel;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using DNTPersianUtils.Core;

namespace VelraNo.Infrastructure.Services;

public partial class ReceptionAccountDocumentService(ApplicationDbContext context,
    ICenterService centerService, IAlbenorAccountingService accountingService,
    IUserService userService, ICenterSettingService centerSettingService,
    ILogger<ReceptionAccountDocumentService> logger, ISalaryCalculatorService salaryCalculatorService, ICacheService cacheService) : IReceptionAccountDocumentService, IScopedDependency
{
    public async Task CreateConsolidatedAccountDocumentAsync(CreateConsolidatedReceptionAccountDocumentDto request)
    {
        // The center id drives FilterCenter below and limits the query to the current clinic and
        // office.
        var centerInfo = centerService.GetCenterId();
        // The three flags come from GetSettingAddAutoReceptionDebtCred. Each flag that is off excludes one kind of
        // reception below: debt-settlement groups, refunds or negative balances, and part-paid
        // receptions.
        var (tamin, bankPayment, debtSettlement) = await GetSettingAddAutoReceptionDebtCred();
        // Payments, done services and their users are loaded together with each reception, so the
        // whole set is in memory once the query runs.
        var receptionQuery = context.Receptions.Include(x => x.ReceptionPayments).Include(x => x.DoneServices).ThenInclude(x => x.DoneServiceUsers).FilterCenter(centerInfo);
        // ReceptionIds wins over the date range when both are given. Either branch skips
        // receptions that already have a voucher link. If neither is given, no such filter
        // applies, and linked receptions of the center can be selected again.
        if (request.ReceptionIds?.Any() == true)
            receptionQuery = receptionQuery.Where(x =>
                request.ReceptionIds.Contains(x.Id) &&
                x.AccountDocuments.Count == 0);
        else if (request.From != null && request.UpTo != null)
            receptionQuery = receptionQuery.Where(x =>
                x.CreateDate.Date >= request.From.Value.Date &&
                x.CreateDate.Date <= request.UpTo.Value.Date &&
                x.AccountDocuments.Count == 0);
        // CreatorId only narrows whatever the id or date branch kept; it applies with either
        // branch or with neither.
        if (request.CreatorId != null)
            receptionQuery = receptionQuery.Where(x => x.CreatorId == request.CreatorId);

        if (!debtSettlement)
            receptionQuery = receptionQuery.Where(x => x.DebtSettlementGroup == null);

        if (!tamin)
            receptionQuery = receptionQuery.Where(x => x.MoneyBackToPatient == 0 && x.Balance >= 0);

        // Excludes receptions that are not deleted and are paid only in part. For example, PayAble
        // 500 with Paid 300 is dropped. PayAble 0 is kept, and so is a deleted reception with the
        // same amounts.
        if (!bankPayment)
            receptionQuery = receptionQuery.Where(x =>
                !(x.PayAble > 0 && x.Paid < x.PayAble && !x.IsDelete));
        var receptions = await receptionQuery.ToListAsync();
        // Every reception sharing a settlement group with a selected one is pulled in, so a group
        // is always booked together. These extras are found by group alone and not filtered by
        // center or existing links. They load payments but not done services.
        if (debtSettlement)
        {
            var groups = receptions.Where(x => x.DebtSettlementGroup != null)
                .Select(x => new { x.Id, x.DebtSettlementGroup!.Value }).ToList();
            if (groups.Any())
            {
                var ids = groups.Select(x => x.Id).ToList();
                var gIds = groups.Select(x => x.Value).ToList();
                var recs = await context.Receptions
                    .Include(x => x.ReceptionPayments)
                    .Where(x => x.DebtSettlementGroup != null && gIds.Contains(x.DebtSettlementGroup.Value) && !ids.Contains(x.Id)).ToListAsync();
                receptions.AddRange(recs);
            }
        }

        // The check comes after the group expansion and before any remote call, so an empty
        // selection never creates a voucher.
        if (receptions.Count == 0)
        {
            throw new BadRequestException("پذیرشی یافت نشد");
        }

        // The remote voucher must exist first, because its returned id is what the link rows below
        // store.
        var accId = await AddAccountDocumentAsync(receptions, request.Description, request.From, request.UpTo, request.RegisterDate, request.FinancialYearId);

        receptions.ForEach(x =>
        {
            // Assigns a new list holding a single consolidated link for each reception.
            // SaveChanges then persists all the links in one call.
            x.AccountDocuments = [new ReceptionAccountDocument { AccountDocumentId = accId, IsConsolidated = true }];
        });
        await context.SaveChangesAsync();
    }
    /// <summary>
    /// Books one reception on its own voucher, registered now with a fixed description and
    /// CustomType 1.
    /// </summary>
    public async Task<int> AddAccountDocumentAsync(Reception reception)
    {
        return await accountingService.AddAccountDocumentAsync(new()
        {
            Transactions = await GetTransactionDtos(reception),
            Type = AccountingDocumentType.ReceptionAccountDocument,
            Status = AccountDocumentStatus.Complete,
            RegisterDate = DateTime.Now,
            Description = "سند پذیرش",
            CreatorId = userService.CurrentUserId().ToString(),
            CustomType = 1,
        });
    }

    /// <summary>
    /// The default description gets a Jalali date range only when both from and upTo are set. With
    /// only one of them set, the base text is used alone. A null or empty description falls back to
    /// this default, and a null registerDate becomes the current time.
    /// </summary>
    public async Task<int> AddAccountDocumentAsync(List<Reception> receptions, string description, DateTime? from = null, DateTime? upTo = null, DateTime? registerDate = null, int? financialYearId = null)
    {
        var defaultDescription = "سند تجمیعی پذیرش ";
        if (from != null && upTo != null)
            defaultDescription = defaultDescription +
                                 $"از {from.Value.ToJalaliDate().ToPersianNumbers()} تا {upTo.Value.ToJalaliDate().ToPersianNumbers()}";
        return await accountingService.AddAccountDocumentAsync(new()
        {
            Transactions = await GetTransactionRecordsAsync(receptions),
            Type = AccountingDocumentType.ConsolidatedReceptionAccountDocument,
            Status = AccountDocumentStatus.Complete,
            RegisterDate = registerDate ?? DateTime.Now,
            Description = string.IsNullOrEmpty(description) ? defaultDescription : description,
            CreatorId = userService.CurrentUserId().ToString()!,
            CustomType = 1,
            FinancialYearId = financialYearId
        });
    }

    /// <summary>
    /// Removes only the local link rows of the current clinic and office for that voucher. The
    /// remote voucher itself is not touched here.
    /// </summary>
    public async Task DeleteReceptionAccountDocumentsAsync(int accountDocumentId)
    {
        var centerInfo = centerService.GetCenterId();
        var accountDocuments = await context.ReceptionAccountDocuments.Where(x =>
            x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId &&
            x.AccountDocumentId == accountDocumentId)
            .ToListAsync();
        context.ReceptionAccountDocuments.RemoveRange(accountDocuments);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Detaches the reception's non-consolidated vouchers and deletes them remotely. A failed delete
    /// is logged and its voucher keeps its link. bankId is not used.
    /// </summary>
    public async Task RevokeNoneConsolidatedReceptionAsync(Reception reception, int? bankId)
    {
        // Where captures the original collection. The reassignment on the next line therefore does
        // not change what docs yields, and the loop walks the old collection.
        var docs = reception.AccountDocuments.Where(x => x.IsConsolidated == false);
        reception.AccountDocuments = reception.AccountDocuments.Where(x => x.IsConsolidated).ToList();

        // Re-adding a failed voucher in the catch writes to the new list, not to the collection
        // being enumerated, so the loop is not disturbed.
        foreach (var doc in docs)
        {
            var deleteAccRequest = new DeleteAccountDocumentModel.Request()
            {
                AccountDocumentId = doc.AccountDocumentId, FromApp = true
            };
            try
            {
                await accountingService.DeleteAccountDocumentAsync(deleteAccRequest);
            }
            catch (Exception e)
            {
                logger.LogError(e,
                    "Error on DeleteAccountDocumentAsync : with Request:,{@RequestData}", deleteAccRequest);
                reception.AccountDocuments.Add(doc);
            }
        }
    }

    /// <summary>
    /// The rebuild only runs when every link of the reception is consolidated. With no links at
    /// all, the First call below throws, because no match exists.
    /// </summary>
    public async Task ReCreateConsolidatedAccountDocumentAsync(Reception reception)
    {
        if (reception.AccountDocuments.Any(x => !x.IsConsolidated))
            return;
        var accId = reception.AccountDocuments.First(x => x.IsConsolidated).AccountDocumentId;
        // Reads all receptions sharing the voucher before their links are removed, so the same set
        // can be booked again.
        var receptionIds = await context.ReceptionAccountDocuments.Where(x => x.AccountDocumentId == accId)
            .Select(x => x.ReceptionId).ToArrayAsync();
        // Deleting the links first lets these receptions pass the "no links" filter in
        // CreateConsolidatedAccountDocumentAsync. Without this step they would be filtered out,
        // and the create would throw.
        await DeleteReceptionAccountDocumentsAsync(accId);
        // Only ids are passed, so the new voucher is registered now and carries the base default
        // description with no date range.
        await CreateConsolidatedAccountDocumentAsync(new CreateConsolidatedReceptionAccountDocumentDto
        {
            ReceptionIds = receptionIds
        });
        // The old remote voucher is deleted only after the new voucher and its links are saved. A
        // failed delete is logged and not rethrown.
        var deleteAccRequest =
            new DeleteAccountDocumentModel.Request()
            {
                AccountDocumentId = accId,
                FromApp = true
            };
        try
        {
            await accountingService.DeleteAccountDocumentAsync(deleteAccRequest);
        }
        catch (Exception e)
        {
            logger.LogError(e,
                "Error on DeleteAccountDocumentAsync : with Request:,{@RequestData}", deleteAccRequest);
        }
    }

    /// <summary>
    /// Returns the doctor's share of the service (by the salary calculator) when a DoneServiceUser row
    /// ties the doctor to it, or 0 if there is none; doctorName names the doctor in its errors.
    /// </summary>
    private async Task<long> CalculateDoctorAmountFromDoneService(DoneService doneService, int doctorId, string doctorName)
    {

        // The lookup matches the done service entity and the doctor id. Only when such a row
        // exists is the share computed; otherwise 0 is returned.
        var doc = await context.DoneServiceUsers.FirstOrDefaultAsync(x => x.DoneService == doneService && x.DoctorId == doctorId);
        if (doc != null)
            return await CalculateDoctorShareAmount(doneService, doctorId, doctorName);
        return 0;
    }

    /// <summary>
    /// Mirrors the doctor lookup for an assistant id. It returns the calculated assistant share, or
    /// 0 when no row ties the assistant to the service.
    /// </summary>
    private async Task<long> CalculateAssistantAmountFromDoneService(DoneService doneService, int assistantId, string assistantName)
    {
        var asst = await context.DoneServiceUsers.FirstOrDefaultAsync(x => x.DoneService == doneService && x.AssistantId == assistantId);
        if (asst != null)
            return await CalculateAssistantShareAmount(doneService, assistantId, assistantName);
        return 0;
    }

    /// <summary>
    /// A patient debt is booked on the creditor side of the center's patient account. It throws
    /// when the center has no settings. The id suffix is appended only when patientId is given, and
    /// a null name adds nothing.
    /// </summary>
    private async Task<AddAccountDocumentDto.TransactionDto> GetPatientDebtTransaction(long debtAmount,
        int? accountingObjectId, string? patientName = null, int? patientId = null)
    {
        var setting = await centerSettingService.GetCenterSettingAsync();
        if (setting == null) throw new BadRequestException("تنظیمات مرکز یافت نشد");
        return new()
        {
            AccountingObjectId = accountingObjectId,
            AccountId = setting.PatientAccId,
            TransactionType = AccountTransactionType.Creditor,
            Amount = debtAmount,
            Description = patientName + (patientId == null ? "" : " - بدهکار بیمار -" + patientId)
        };
    }

    /// <summary>
    /// The counterpart of the debt line: a patient credit is booked on the debtor side of the same
    /// patient account.
    /// </summary>
    private async Task<AddAccountDocumentDto.TransactionDto> GetPatientCredTransaction(long credAmount,
        int? accountingObjectId, string? patientName = null, int? patientId = null)
    {
        var setting = await centerSettingService.GetCenterSettingAsync();
        if (setting == null) throw new BadRequestException("تنظیمات مرکز یافت نشد");
        return new()
        {
            AccountingObjectId = accountingObjectId,
            AccountId = setting.PatientAccId,
            TransactionType = AccountTransactionType.Debtor,
            Amount = credAmount,
            Description = patientName + (patientId == null ? "" : " - بستانکار بیمار -" + patientId)
        };
    }

    /// <summary>
    /// Books a refund on the debtor side of the center's money-back-to-patients account. The
    /// description is the name followed by the patient id when one is given.
    /// </summary>
    private async Task<AddAccountDocumentDto.TransactionDto> GetMoneyBackToPatientsPatientTransaction(long amount,
        int? accountingObjectId, string? patientName = null, int? patientId = null)
    {
        var setting = await centerSettingService.GetCenterSettingAsync();
        if (setting == null) throw new BadRequestException("تنظیمات مرکز یافت نشد");
        return new()
        {
            AccountingObjectId = accountingObjectId,
            AccountId = setting.MoneyBackToPatientsAccId,
            TransactionType = AccountTransactionType.Debtor,
            Amount = amount,
            Description = patientName + (patientId == null ? "" : " - " + patientId)
        };
    }

    /// <summary>
    /// The side follows isDebtor. AccountId is 1 only if the title contains the marker text;
    /// otherwise it is the object id.
    /// </summary>
    private Task<AddAccountDocumentDto.TransactionDto> GetMoneyBackToPatientsBankTransaction(long amount,
        (string title, bool isDebtor) bank, int? accountingObjectId)
    {
        // Task.FromResult keeps the same awaitable shape as the other helpers without any async
        // work. The description is the raw title followed by its CleanText form.
        return Task.FromResult(new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            AccountId = bank.title.IndexOf("سند حسابداری بانک", StringComparison.OrdinalIgnoreCase) > -1 ? 1 : accountingObjectId,
            TransactionType = bank.isDebtor ? AccountTransactionType.Debtor : AccountTransactionType.Creditor,
            Amount = amount,
            Description = $"{bank.title} - {CleanText(bank.title)}"
        });
    }

    /// <summary>
    /// With an insuranceId the line goes to the fixed account 20; without one, the object id serves
    /// as the account id. Either way it is a debtor line.
    /// </summary>
    private Task<AddAccountDocumentDto.TransactionDto> GetInsuranceTransaction(long insuranceShare,
        int? accountingObjectId, string? insuranceName = null, int? insuranceId = null)
    {
        return Task.FromResult(new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            AccountId = insuranceId == null ? accountingObjectId : 20,
            TransactionType = AccountTransactionType.Debtor,
            Amount = insuranceShare,
            Description = insuranceName + (insuranceId == null ? "" : $" - {insuranceId}")
        });
    }
    /// <summary>
    /// Same rule as the base insurance line, but with the fixed account 21 when
    /// supplementInsuranceId is given.
    /// </summary>
    private Task<AddAccountDocumentDto.TransactionDto> GetSupplementInsuranceTransaction(
        long supplementShareAmount,
        int? accountingObjectId, string? supplementInsuranceName = null, int? supplementInsuranceId = null)
    {
        return Task.FromResult(new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            AccountId = supplementInsuranceId == null ? accountingObjectId : 21,
            TransactionType = AccountTransactionType.Debtor,
            Amount = supplementShareAmount,
            Description = supplementInsuranceName + (supplementInsuranceId == null ? "" : $" - {supplementInsuranceId}")
        });
    }

    /// <summary>
    /// A discount line has no accounting object and always goes to the fixed account 18 on the
    /// debtor side.
    /// </summary>
    private Task<AddAccountDocumentDto.TransactionDto> GetDiscountTransaction(long discount)
    {
        return Task.FromResult(new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = null,
            AccountId = 18,
            TransactionType = AccountTransactionType.Debtor,
            Amount = discount,
            Description = "بدهکار مراکز درمانی هزینه تخفیف"
        });
    }

    /// <summary>
    /// With debtSettlement set, the amount goes to the credit side; otherwise the side follows
    /// isDebtor.
    /// </summary>
    private async Task<AddAccountDocumentDto.TransactionDto> GetBankTransaction(long amount,
        (string title, bool isDebtor) bank, int accountingObjectId, bool debtSettlement = false)
    {
        // The setting is fetched and null-checked, so this call throws a BadRequestException when
        // the center has no settings.
        var setting = await centerSettingService.GetCenterSettingAsync();
        if (setting == null) throw new BadRequestException("تنظیمات مرکز یافت نشد");
        // Unlike the refund bank line, accountingObjectId is required here. It becomes the account
        // id unless the title contains the marker text.
        return new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            AccountId = bank.title.IndexOf("سند حسابداری بانک", StringComparison.OrdinalIgnoreCase) > -1 ? 1 : accountingObjectId,
            TransactionType = bank.isDebtor && !debtSettlement ? AccountTransactionType.Debtor : AccountTransactionType.Creditor,
            Amount = amount,
            Description = $"{bank.title} - {CleanText(bank.title)}",
        };
    }
}
