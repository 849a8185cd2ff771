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
    /// <summary>
    /// Builds one consolidated voucher for a batch of receptions in the current centre and links
    /// every reception in the batch to it. Throws if the filters leave no reception.
    /// </summary>
    public async Task CreateConsolidatedAccountDocumentAsync(CreateConsolidatedReceptionAccountDocumentDto request)
    {
        var centerInfo = centerService.GetCenterId();
        // The three flags come from AutoAddAccSetting. Each flag that is off excludes one kind of
        // reception below: debt-settlement groups, refunds or negative balances, and part-paid
        // receptions.
        var (tamin, bankPayment, debtSettlement) = await GetSettingAddAutoReceptionDebtCred();
        var receptionQuery = context.Receptions.Include(x => x.ReceptionPayments).Include(x => x.DoneServices).ThenInclude(x => x.DoneServiceUsers).FilterCenter(centerInfo);
        // Without a non-empty ReceptionIds list or a From/UpTo range, no filter on existing
        // vouchers is added, so receptions that already have a voucher can be picked up again.
        if (request.ReceptionIds?.Any() == true)
            receptionQuery = receptionQuery.Where(x =>
                request.ReceptionIds.Contains(x.Id) &&
                x.AccountDocuments.Count == 0);
        else if (request.From != null && request.UpTo != null)
            receptionQuery = receptionQuery.Where(x =>
                x.CreateDate.Date >= request.From.Value.Date &&
                x.CreateDate.Date <= request.UpTo.Value.Date &&
                x.AccountDocuments.Count == 0);
        if (request.CreatorId != null)
            receptionQuery = receptionQuery.Where(x => x.CreatorId == request.CreatorId);

        if (!debtSettlement)
            receptionQuery = receptionQuery.Where(x => x.DebtSettlementGroup == null);

        if (!tamin)
            receptionQuery = receptionQuery.Where(x => x.MoneyBackToPatient == 0 && x.Balance >= 0);

        if (!bankPayment)
            receptionQuery = receptionQuery.Where(x =>
                !(x.PayAble > 0 && x.Paid < x.PayAble && !x.IsDelete));
        var receptions = await receptionQuery.ToListAsync();
        // A debt-settlement group must go into the same voucher as a whole. The other members of
        // each group are loaded even if they fall outside the date range or creator filter.
        if (debtSettlement)
        {
            var groups = receptions.Where(x => x.DebtSettlementGroup != null)
                .Select(x => new { x.Id, x.DebtSettlementGroup!.Value }).ToList();
            if (groups.Any())
            {
                var ids = groups.Select(x => x.Id).ToList();
                var gIds = groups.Select(x => x.Value).ToList();
                // These extra receptions are not filtered by centre or existing voucher, and
                // DoneServices are not included, so they add no commission lines.
                var recs = await context.Receptions
                    .Include(x => x.ReceptionPayments)
                    .Where(x => x.DebtSettlementGroup != null && gIds.Contains(x.DebtSettlementGroup.Value) && !ids.Contains(x.Id)).ToListAsync();
                receptions.AddRange(recs);
            }
        }

        if (receptions.Count == 0)
        {
            throw new BadRequestException("پذیرشی یافت نشد");
        }

        var accId = await AddAccountDocumentAsync(receptions, request.Description, request.From, request.UpTo, request.RegisterDate, request.FinancialYearId);

        // Replaces each reception's whole voucher link list with a single consolidated link. Any
        // earlier links on a loaded reception are dropped from the collection.
        receptions.ForEach(x =>
        {
            x.AccountDocuments = [new ReceptionAccountDocument { AccountDocumentId = accId, IsConsolidated = true }];
        });
        // The voucher already exists in the accounting service at this point. If saving fails,
        // that voucher is left without any reception link.
        await context.SaveChangesAsync();
    }
    /// <summary>
    /// Builds the voucher for a single reception, dated now and created by the current user.
    /// </summary>
    public async Task<int> AddAccountDocumentAsync(Reception reception)
    {
        return await accountingService.AddAccountDocumentAsync(new()
        {
            Transactions = await GetAccountDocumentTransactions(reception),
            Type = AccountingDocumentType.ReceptionAccountDocument,
            Status = AccountDocumentStatus.Complete,
            RegisterDate = DateTime.Now,
            Description = "سند پذیرش",
            CreatorId = userService.CurrentUserId().ToString(),
            CustomType = 1,
        });
    }

    /// <summary>
    /// An empty or null description is replaced by a default text. The Jalali date range is
    /// appended to it only when both ends are given.
    /// </summary>
    public async Task<int> AddAccountDocumentAsync(List<Reception> receptions, string description, DateTime? from = null, DateTime? upTo = null, DateTime? registerDate = null, int? financialYearId = null)
    {
        var defaultDescription = "سند تجمیعی پذیرش ";
        if (from != null && upTo != null)
            defaultDescription = defaultDescription +
                                 $"از {from.Value.ToJalaliDate().ToPersianNumbers()} تا {upTo.Value.ToJalaliDate().ToPersianNumbers()}";
        return await accountingService.AddAccountDocumentAsync(new()
        {
            Transactions = await GetConsolidatedAccountDocumentTransactions(receptions),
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
    /// Removes the links to one voucher only, and only for receptions of the current clinic and
    /// office. The voucher itself stays in the accounting service.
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
    /// Detaches the reception's non-consolidated vouchers and deletes them remotely. Failed deletes
    /// are only logged, so a voucher may stay while its link is gone. bankId is not used.
    /// </summary>
    public async Task RevokeNoneConsolidatedReceptionAsync(Reception reception, int? bankId)
    {
        // This query is deferred. It is evaluated in the loop against the original collection,
        // because the property is reassigned on the next line.
        var docs = reception.AccountDocuments.Where(x => x.IsConsolidated == false);
        // Nothing here saves changes. The caller has to persist the shorter link list.
        reception.AccountDocuments = reception.AccountDocuments.Where(x => x.IsConsolidated).ToList();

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
            }
        }
    }

    /// <summary>
    /// Rebuilds the consolidated voucher that contains this reception. It does nothing if the
    /// reception has any single voucher. It throws if the reception has no consolidated link,
    /// because First then finds nothing.
    /// </summary>
    public async Task ReCreateConsolidatedAccountDocumentAsync(Reception reception)
    {
        if (reception.AccountDocuments.Any(x => !x.IsConsolidated))
            return;
        var accId = reception.AccountDocuments.First(x => x.IsConsolidated).AccountDocumentId;
        // Member ids must be read before the links are deleted. Otherwise the query would return
        // nothing.
        var receptionIds = await context.ReceptionAccountDocuments.Where(x => x.AccountDocumentId == accId)
            .Select(x => x.ReceptionId).ToArrayAsync();
        // Links have to go first, because the recreate step may filter out receptions that already
        // have a voucher.
        await DeleteReceptionAccountDocumentsAsync(accId);
        // Passes ids only, so the flag filters in CreateConsolidatedAccountDocumentAsync apply
        // again, and members excluded by them are left with no voucher.
        await CreateConsolidatedAccountDocumentAsync(new CreateConsolidatedReceptionAccountDocumentDto
        {
            ReceptionIds = receptionIds
        });
        // The old voucher is deleted only after the new one is saved. A failed delete is logged
        // and the old voucher is left in place.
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
    /// Lines for one reception's voucher. Debit lines are bank, discount, insurer shares, services
    /// and refund. Credit lines are patient debt and commissions.
    /// </summary>
    private async Task<List<AddAccountDocumentDto.TransactionDto>> GetAccountDocumentTransactions(Reception reception)
    {
        var transactions = new List<AddAccountDocumentDto.TransactionDto>();
        var centerInfo = centerService.GetCenterId();

        //ردیف اول بدهکار شرکت هزینه پرداخت شده
        if (CalculatePaid(reception) > 0)
        {
            var accountingObject = await context.AccountingObjects
                .FirstOrDefaultAsync(x =>
                    x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId &&
                    x.Type == AccountingObjectType.BankAccount);
            if (accountingObject == null)
                throw new BadRequestException("لطفا شی حسابداری بانک را برای مرکز تعریف کنید");

            transactions.Add(await GetBankTransaction(
                CalculatePaid(reception), // پرداخت
                ("بدهکار حساب بانک", true),
                accountingObject.Id
            ));
        }

        //ردیف دوم بدهکار مراکز درمانی هزینه تخفیف
        if (reception.Discount + reception.SupplementaryInsuranceCoPayDiscount != 0)
        {
            transactions.Add(await GetDiscountTransaction(reception.Discount + reception.SupplementaryInsuranceCoPayDiscount));
        }

        //ردیف چهارم بدهکار سرفصل بیمه خدمات درمانی پایه هزینه سهم صندوق بیمه خدمات درمانی پایه
        if (reception.InsurancerShareAmount != 0)
        {
            var accountingObject = await context.AccountingObjects
                .FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Type == AccountingObjectType.Insurance);
            if (accountingObject == null)
                throw new BadRequestException("بیمه ای برای این مرکز یافت نشد");

            transactions.Add(await GetInsuranceTransaction(reception.InsurancerShareAmount, accountingObject.Id, accountingObject.Title,
                accountingObject.InsuranceId)
            );
        }

        //ردیف سوم بدهکار سرفصل بیمه خدمات درمانی تکمیلی هزینه سهم صندوق بیمه خدمات درمانی تکمیلی
        if (reception.SupplementInsuranceShareAmount != 0)
        {
            var accountingObject = await context.AccountingObjects
                .FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Type == AccountingObjectType.SupplementaryInsurance);
            if (accountingObject == null)
                throw new BadRequestException("بیمه تکمیلی برای این مرکز  یافت نشد");
            transactions.Add(await GetSupplementInsuranceTransaction(reception.SupplementInsuranceShareAmount,
                accountingObject.Id,
                accountingObject.Title, accountingObject.InsuranceId));
        }

        //ردیف پنجم بستانکار شرکت هزینه بدهی پذیرش را پرداخت نکرده است و بدهی آن به عنوان هزینه محسوب شده است
        if (CalculateDebitAmount(reception) > 0)
        {
            var accountingObject = await context.AccountingObjects
                .FirstOrDefaultAsync(x =>
                    x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId &&
                    x.Type == AccountingObjectType.Patient);
            if (accountingObject == null)
                throw new BadRequestException("شخص حسابداری  بیمار برای مرکز یافت نشد");
            transactions.Add(await GetPatientDebtTransaction(CalculateDebitAmount(reception), accountingObject.Id,
                accountingObject.Title, reception.PatientId
            ));
        }

        //ردیف ششم هزینه ارائه خدمت به بیمار
        if (CalculateTotalSupplementFeeAnalyzes(reception) > 0 || CalculateTotalSupplementFeeRadiology(reception) > 0 ||
            CalculateTotalSupplementFeeSurgery(reception) > 0 || CalculateTotalSupplementFeeInject(reception) > 0 ||
            CalculateTotalSupplementFeeOther(reception) > 0 || CalculateTotalSupplementDentistry(reception) > 0 ||
            CalculateTotalSupplementFeePhysiotherapy(reception) > 0)
        {
            transactions.Add(await GetPatientCredTransaction(
                CalculateTotalSupplementFeeAnalyzes(reception) +
                CalculateTotalSupplementFeeRadiology(reception) +
                CalculateTotalSupplementFeeSurgery(reception) +
                CalculateTotalSupplementFeeInject(reception) +
                CalculateTotalSupplementFeeOther(reception) +
                CalculateTotalSupplementDentistry(reception) +
                CalculateTotalSupplementFeePhysiotherapy(reception),
                null, reception.FullName, reception.PatientId
            ));
        }

        // ردیف هشتم بستانکار بدهکار تسویه با پزشک
        if (CalculateDoctorTransactionTransactions(reception) > 0)
        {
            // Lists done services with a doctor. A service whose seven commissions are all zero is
            // skipped. Unlike the consolidated path, the amount is the sum of the commission
            // fields.
            foreach (var s in reception.DoneServices.Where(x => x.DoctorId != null))
            {
                if (s.AnalyzesCommission == 0 &&
                    s.RadiologyCommission == 0 && s.SurgeryCommission == 0 && s.InjectCommission == 0 &&
                    s.OtherCommission == 0 &&
                    s.DentistryCommission == 0 && s.PhysiotherapyCommission == 0)
                    continue;
                var amount = s.AnalyzesCommission + s.RadiologyCommission + s.SurgeryCommission + s.InjectCommission +
                             s.OtherCommission + s.DentistryCommission + s.PhysiotherapyCommission;
                if (amount > 0)
                {
                    var accObj = await context.AccountingObjects.FilterCenter(centerInfo).FirstOrDefaultAsync(x =>
                        x.DoctorId == s.DoctorId && x.Type == AccountingObjectType.Doctor);
                    if (accObj == null)
                        throw new BadRequestException($"شی حسابداری پزشک {s.Doctor?.FullName} یافت نشد");
                    transactions.Add(await GetPatientDebtTransaction(amount, accObj.Id,
                        s.Doctor?.FullName!, s.DoctorId
                    ));
                }
                else
                {
                    var accObj = await context.AccountingObjects.FilterCenter(centerInfo).FirstOrDefaultAsync(x =>
                        x.AssistantId == s.DoctorId && x.Type == AccountingObjectType.Assistant);
                    if (accObj == null)
                        throw new BadRequestException($"شی حسابداری دستیار {s.Doctor?.FullName} یافت نشد");
                    transactions.Add(await GetPatientDebtTransaction(amount, accObj.Id,
                        s.Doctor?.FullName!, s.DoctorId
                    ));
                }
            }
        }

        //ردیف نهم بستانکار بدهکار تسویه با همکار
        if (CalculateAssistantTransactionTransactions(reception) > 0)
        {
            foreach (var s in reception.DoneServices.Where(x => x.AssistantId != null))
            {
                if (s.AnalyzesCommission == 0 &&
                    s.RadiologyCommission == 0 && s.SurgeryCommission == 0 && s.InjectCommission == 0 &&
                    s.OtherCommission == 0 &&
                    s.DentistryCommission == 0 && s.PhysiotherapyCommission == 0)
                    continue;
                var amount = s.AnalyzesCommission + s.RadiologyCommission + s.SurgeryCommission + s.InjectCommission +
                             s.OtherCommission + s.DentistryCommission + s.PhysiotherapyCommission;
                if (amount > 0)
                {
                    var accObj = await context.AccountingObjects.FilterCenter(centerInfo).FirstOrDefaultAsync(x =>
                        x.AssistantId == s.AssistantId && x.Type == AccountingObjectType.Assistant);
                    if (accObj == null)
                        throw new BadRequestException($"شی حسابداری دستیار {s.Assistant?.FullName} یافت نشد");
                    transactions.Add(await GetPatientDebtTransaction(amount, accObj.Id,
                       s.Assistant?.FullName!, s.AssistantId
                    ));
                }
                else
                {
                    var accObj = await context.AccountingObjects.FilterCenter(centerInfo).FirstOrDefaultAsync(x =>
                        x.DoctorId == s.AssistantId && x.Type == AccountingObjectType.Doctor);
                    if (accObj == null)
                        throw new BadRequestException($"شی حسابداری پزشک {s.Assistant?.FullName} یافت نشد");
                    transactions.Add(await GetPatientDebtTransaction(amount, accObj.Id,
                        s.Assistant?.FullName!, s.AssistantId
                    ));
                }
            }
        }

        //ردیف هفتم ارائه خدمت تحت پوشش
        if (CalculateTotalCoveredByInsurance(reception) > 0)
        {
            transactions.Add(await GetPatientCredTransaction(
                CalculateTotalCoveredByInsurance(reception), null,
                reception.FullName, reception.PatientId
            ));
        }

        //ردیف دهم  تغییرات عودت هزینه به بیمار
        if (CalculateMoneyBackToPatientsAmount(reception) > 0)
        {
            var accountingObject = await context.AccountingObjects
                .FirstOrDefaultAsync(x =>
                    x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId &&
                    x.Type == AccountingObjectType.Patient);
            if (accountingObject == null)
                throw new BadRequestException("شخص حسابداری  بیمار برای مرکز یافت نشد");
            transactions.Add(await GetMoneyBackToPatientsPatientTransaction(
                    CalculateMoneyBackToPatientsAmount(reception), // تسویه مبالغ به بیمار
                    accountingObject.Id, reception.FullName, reception.PatientId
                )
            );
        }

        //ردیف یازدهم تغییرات عودت هزینه به بیمار
        if (reception.MoneyBackToPatientsBankId != null && CalculateMoneyBackToPatientsAmount(reception) > 0)
        {
            var (bankTitle, bankAccId) = await context.Banks.Where(x => x.Id == reception.MoneyBackToPatientsBankId)
                .Select(x => new ValueTuple<string, int>(x.Title, x.AccountId))
                .FirstOrDefaultAsync();
            // A missing bank gives the default tuple (null title, 0 id), and both tests reject it.
            if (bankAccId <= 0 || string.IsNullOrEmpty(bankTitle))
                throw new BadRequestException("بانک مورد نظر یافت نشد");
            transactions.Add(await GetMoneyBackToPatientsBankTransaction(
                    CalculateMoneyBackToPatientsAmount(reception), // تسویه مبالغ به بیمار
                    (bankTitle, false), bankAccId
                )
            );
        }

        return transactions;
    }

    /// <summary>
    /// Lines for a consolidated voucher. The merge flags in the centre settings decide whether each
    /// group is one total line or several separate lines.
    /// </summary>
    private async Task<List<AddAccountDocumentDto.TransactionDto>> GetConsolidatedAccountDocumentTransactions(
        List<Reception> receptions)
    {
        var transactions = new List<AddAccountDocumentDto.TransactionDto>();
        var centerInfo = centerService.GetCenterId();
        // Settings are cached under a key joined from ClinicId and OfficeId without a separator.
        // For example, 1 and 23 give the same key as 12 and 3.
        var settings = await cacheService.GetOrSetAsync(centerInfo
        , VelraNo.Shared.BaseConsts.BASE_CACHE_KEY + centerInfo.ClinicId +
        centerInfo.OfficeId, centerSettingService.GetCenterSettingAsync);
        if (settings == null) throw new BadRequestException("تنظیمات مرکز یافت نشد");
        //ردیف اول بدهکار شرکت هزینه پرداخت شده
        var paid = receptions.Sum(x => CalculatePaid(x) + x.SandoghPaidAmount);
        if (paid > 0)
        {
            var accountingObject = await context.AccountingObjects
                .FirstOrDefaultAsync(x =>
                    x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId &&
                    x.Type == AccountingObjectType.BankAccount);
            if (accountingObject == null)
                throw new BadRequestException("لطفا شی حسابداری بانک را برای مرکز تعریف کنید");

            transactions.Add(await GetBankTransaction(
                paid, // پرداخت
                ("بدهکار حساب بانک", true),
                accountingObject.Id
            ));
        }

        //ردیف دوم بدهکار مراکز درمانی هزینه تخفیف
        var discount = receptions.Sum(x => x.Discount + x.SupplementaryInsuranceCoPayDiscount);
        if (discount > 0)
        {
            transactions.Add(await GetDiscountTransaction(
                discount));
        }

        //ردیف چهارم بدهکار سرفصل بیمه خدمات درمانی پایه هزینه سهم صندوق بیمه خدمات درمانی پایه
        var shareAmount = receptions.Sum(x => x.InsurancerShareAmount);
        if (shareAmount > 0)
        {
            var accountingObject = await context.AccountingObjects
                .FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Type == AccountingObjectType.Insurance);
            if (accountingObject == null)
                throw new BadRequestException("بیمه ای برای این مرکز یافت نشد");

            transactions.Add(await GetInsuranceTransaction(shareAmount, accountingObject.Id, accountingObject.Title,
                accountingObject.InsuranceId));
        }

        //ردیف سوم بدهکار سرفصل بیمه خدمات درمانی تکمیلی هزینه سهم صندوق بیمه خدمات درمانی تکمیلی
        var supplementShareAmount = receptions.Sum(x => x.SupplementInsuranceShareAmount);
        if (supplementShareAmount > 0)
        {
            var accountingObject = await context.AccountingObjects
                .FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Type == AccountingObjectType.SupplementaryInsurance);
            if (accountingObject == null)
                throw new BadRequestException("بیمه تکمیلی برای این مرکز  یافت نشد");
            transactions.Add(await GetSupplementInsuranceTransaction(supplementShareAmount, accountingObject.Id,
                accountingObject.Title, accountingObject.InsuranceId));
        }

        //ردیف پنجم بستانکار شرکت هزینه بدهی پذیرش را پرداخت نکرده است و بدهی آن به عنوان هزینه محسوب شده است
        var debt = receptions.Sum(CalculateDebitAmount);
        if (debt > 0)
        {
            // Without debt merge, each debtor reception gets its own line, labelled with its name
            // and patient id, on the one centre patient object.
            if (!settings.DebtSettlementMerge)
            {
                foreach (var x in receptions.Where(x => CalculateDebitAmount(x) > 0))
                {
                    var accountingObject = await context.AccountingObjects
                        .FirstOrDefaultAsync(z =>
                            z.ClinicId == centerInfo.ClinicId && z.OfficeId == centerInfo.OfficeId &&
                            z.Type == AccountingObjectType.Patient);
                    if (accountingObject == null)
                        throw new BadRequestException($"شخص حسابداری {x.FullName} برای مرکز یافت نشد");
                    transactions.Add(await GetPatientDebtTransaction(CalculateDebitAmount(x), accountingObject.Id,
                        x.FullName, x.PatientId));
                }
            }
            else
            {
                var accountingObject = await context.AccountingObjects
                    .FirstOrDefaultAsync(x =>
                        x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId &&
                        x.Type == AccountingObjectType.Patient);
                if (accountingObject == null)
                    throw new BadRequestException("شخص حسابداری  بیمار برای مرکز یافت نشد");
                transactions.Add(
                    await GetPatientDebtTransaction(debt, accountingObject.Id, "تجمیعی پذیرش")
                );
            }
        }

        // patientCoveredByInsurance is summed here and then summed again below before it is used.
        long supplementFeeAnalyzes = 0, supplementFeeRadiology = 0, supplementFeeSurgery = 0, supplementFeeInject = 0,
            supplementFeeOther = 0, supplementFeeDentistry = 0, supplementFeePhysiotherapy = 0,
            patientCoveredByInsurance = 0;
        foreach (var x in receptions)
        {
            supplementFeeAnalyzes += CalculateTotalSupplementFeeAnalyzes(x);
            supplementFeeRadiology += CalculateTotalSupplementFeeRadiology(x);
            supplementFeeSurgery += CalculateTotalSupplementFeeSurgery(x);
            supplementFeeInject += CalculateTotalSupplementFeeInject(x);
            supplementFeeOther += CalculateTotalSupplementFeeOther(x);
            supplementFeeDentistry += CalculateTotalSupplementDentistry(x);
            supplementFeePhysiotherapy += CalculateTotalSupplementFeePhysiotherapy(x);
            patientCoveredByInsurance += CalculateTotalCoveredByInsurance(x);
        }

        var total = supplementFeeAnalyzes +
                    supplementFeeRadiology +
                    supplementFeeSurgery +
                    supplementFeeInject +
                    supplementFeeOther +
                    supplementFeeDentistry +
                    supplementFeePhysiotherapy;
        //ردیف ششم هزینه ارائه خدمت به بیمار
        if (total > 0)
        {
            // Without reception merge, one line is written per service group. Groups that are zero
            // or negative are left out.
            if (!settings.ReceptionMerge)
            {
                if (supplementFeeAnalyzes > 0)
                {
                    transactions.Add(await GetPatientCredTransaction(
                        supplementFeeAnalyzes, null, "تکمیلی آزمایشات پذیرش"
                    ));
                }
                if (supplementFeeRadiology > 0)
                {
                    transactions.Add(await GetPatientCredTransaction(
                        supplementFeeRadiology, null, "تکمیلی تصویربرداری پذیرش"
                    ));
                }
                if (supplementFeeSurgery > 0)
                {
                    transactions.Add(await GetPatientCredTransaction(
                        supplementFeeSurgery, null, "تکمیلی جراحی پذیرش"
                    ));
                }
                if (supplementFeeInject > 0)
                {
                    transactions.Add(await GetPatientCredTransaction(
                        supplementFeeInject, null, "تکمیلی تزریقات پذیرش"
                    ));
                }
                if (supplementFeeOther > 0)
                {
                    transactions.Add(await GetPatientCredTransaction(
                        supplementFeeOther, null, "تکمیلی سایر پذیرش"
                    ));
                }
                if (supplementFeeDentistry > 0)
                {
                    transactions.Add(await GetPatientCredTransaction(
                        supplementFeeDentistry, null, "تکمیلی بخش دندانپزشکی پذیرش"
                    ));
                }
                if (supplementFeePhysiotherapy > 0)
                {
                    transactions.Add(await GetPatientCredTransaction(
                        supplementFeePhysiotherapy, null, "تکمیلی فیزیوتراپی پذیرش"
                    ));
                }
            }
            else
            {
                transactions.Add(
                    await GetPatientCredTransaction(
                        total, null, "تکمیلی پذیرش"
                    )
                );
            }
        }

        // transCount marks where this reception's lines start, so the merge below can look at what
        // the reception just added.
        var transCount = 0;
        //ردیف هشتم بستانکار بدهکار تسویه با پزشک
        foreach (var d in receptions)
        {
            transCount = transactions.Count;
            foreach (var s in d.DoneServices.Where(x => x.DoctorId != null))
            {
                // The amount comes from the salary calculator and is computed before the
                // zero-commission skip. A service with no DoneServiceUser row gets 0, which goes
                // to the assistant branch.
                var amount = await CalculateDoctorAmountFromDoneService(s, s.DoctorId!.Value, s.Doctor?.FullName!);
                if (s.AnalyzesCommission == 0 &&
                    s.RadiologyCommission == 0 && s.SurgeryCommission == 0 && s.InjectCommission == 0 &&
                    s.OtherCommission == 0 &&
                    s.DentistryCommission == 0 && s.PhysiotherapyCommission == 0)
                    continue;
                if (amount > 0)
                {
                    var accObj = await context.AccountingObjects.FilterCenter(centerInfo).FirstOrDefaultAsync(x =>
                        x.DoctorId == s.DoctorId && x.Type == AccountingObjectType.Doctor);
                    if (accObj == null)
                        throw new BadRequestException($"شی حسابداری پزشک {s.Doctor?.FullName} یافت نشد");
                    transactions.Add(await GetPatientDebtTransaction(amount, accObj.Id,
                        s.Doctor?.FullName!, s.DoctorId
                    ));
                }
                else
                {
                    var accObj = await context.AccountingObjects.FilterCenter(centerInfo).FirstOrDefaultAsync(x =>
                        x.AssistantId == s.DoctorId && x.Type == AccountingObjectType.Assistant);
                    if (accObj == null)
                        throw new BadRequestException($"شی حسابداری دستیار {s.Doctor?.FullName} یافت نشد");
                    transactions.Add(await GetPatientDebtTransaction(amount, accObj.Id,
                        s.Doctor?.FullName!, s.DoctorId
                    ));
                }
            }

            // Merge takes the object of the first line this reception added and removes every line
            // for that object, including lines from earlier receptions. It adds back one line
            // built from the first match only, not their sum.
            if (settings.ReceptionDoctorMerge)
            {
                if (transCount < transactions.Count)
                {
                    var fileterdTransactions = transactions.Where(x => x.AccountingObjectId == transactions[transCount].AccountingObjectId).ToArray();
                    transactions =
                        transactions.Where(x => x.AccountingObjectId != transactions[transCount].AccountingObjectId)
                            .ToList();
                    var doctorTransactions = new AddAccountDocumentDto.TransactionDto
                    {
                        AccountingObjectId = fileterdTransactions[0].AccountingObjectId,
                        AccountId = fileterdTransactions[0].AccountId,
                        Nature = (fileterdTransactions[0].CreditAmount,
                            fileterdTransactions[0].DebitAmount)
                        is ( >= 0, <= 0 ) or ( 0, 0 )
                            ? AccountingTransactionNature.Debtor
                            : AccountingTransactionNature.Creditor, 
                        CreditAmount = Math.Abs(fileterdTransactions[0].CreditAmount - fileterdTransactions[0].DebitAmount),
                        DebitAmount = Math.Abs(fileterdTransactions[0].DebitAmount - fileterdTransactions[0].CreditAmount),
                        Sl = fileterdTransactions[0].Sl,
                    };
                    transactions.Add(doctorTransactions);
                }
            }
        }

        //ردیف نهم بستانکار بدهکار تسویه با همکار
        foreach (var d in receptions)
        {
            transCount = transactions.Count;
            foreach (var s in d.DoneServices.Where(x => x.AssistantId != null))

            {
                // Here the zero-commission check comes before the salary calculation, which is the
                // other order from the doctor loop.
                if (s.AnalyzesCommission == 0 &&
                    s.RadiologyCommission == 0 && s.SurgeryCommission == 0 && s.InjectCommission == 0 &&
                    s.OtherCommission == 0 &&
                    s.DentistryCommission == 0 && s.PhysiotherapyCommission == 0)
                    continue;
                var amount = await CalculateAssistantAmountFromDoneService(s, s.AssistantId!.Value,
                    s.Assistant?.FullName!);
                if (amount > 0)
                {
                    var accObj = await context.AccountingObjects.FilterCenter(centerInfo).FirstOrDefaultAsync(x =>
                        x.AssistantId == s.AssistantId && x.Type == AccountingObjectType.Assistant);
                    if (accObj == null)
                        throw new BadRequestException($"شی حسابداری دستیار {s.Assistant?.FullName} یافت نشد");
                    transactions.Add(await GetPatientDebtTransaction(amount, accObj.Id,
                        s.Assistant?.FullName!, s.AssistantId
                    ));
                }
                else
                {
                    var accObj = await context.AccountingObjects.FilterCenter(centerInfo).FirstOrDefaultAsync(x =>
                        x.DoctorId == s.AssistantId && x.Type == AccountingObjectType.Doctor);
                    if (accObj == null)
                        throw new BadRequestException($"شی حسابداری پزشک {s.Assistant?.FullName} یافت نشد");
                    transactions.Add(await GetPatientDebtTransaction(amount, accObj.Id,
                        s.Assistant?.FullName!, s.AssistantId
                    ));
                }
            }

            // Same merge as for doctors. Matching lines from earlier receptions are removed, and
            // the amount comes from the first match only.
            if (settings.ReceptionAssistantMerge)
            {
                if (transCount < transactions.Count)
                {
                    var fileterdTransactions =
                        transactions.Where(x =>
                            x.AccountingObjectId == transactions[transCount].AccountingObjectId).ToArray();
                    transactions =
                        transactions.Where(x =>
                                x.AccountingObjectId != transactions[transCount].AccountingObjectId)
                            .ToList();
                    var assistantDoctorTransactions = new AddAccountDocumentDto.TransactionDto
                    {
                        AccountingObjectId = fileterdTransactions[0].AccountingObjectId,
                        AccountId = fileterdTransactions[0].AccountId,
                        Nature = (fileterdTransactions[0].CreditAmount,
                            fileterdTransactions[0].DebitAmount)
                        is ( >= 0, <= 0 ) or ( 0, 0 )
                            ? AccountingTransactionNature.Debtor
                            : AccountingTransactionNature.Creditor, 
                        CreditAmount = Math.Abs(fileterdTransactions[0].CreditAmount - fileterdTransactions[0].DebitAmount),
                        DebitAmount = Math.Abs(fileterdTransactions[0].DebitAmount - fileterdTransactions[0].CreditAmount),
                        Sl = fileterdTransactions[0].Sl,
                    };
                    transactions.Add(assistantDoctorTransactions);
                }
            }
        }

        //ردیف هفتم ارائه خدمت تحت پوشش
        patientCoveredByInsurance = receptions.Sum(CalculateTotalCoveredByInsurance);
        if (patientCoveredByInsurance > 0)
        {
            transactions.Add(await GetPatientCredTransaction(
                patientCoveredByInsurance, null, "تحت پوشش پذیرش"
            ));
        }

        //ردیف دهم  تغییرات عودت هزینه به بیمار
        var moneyBackToPatientsAmount = receptions.Sum(CalculateMoneyBackToPatientsAmount);
        // Refund lines. Without merge, one line per reception goes on the patient object. With
        // merge, one total line is written with patient id 0, so the label becomes "... - 0".
        if (moneyBackToPatientsAmount > 0)
        {
            if (!settings.ReceptionMoneyBackToPatientsAccMerge)
            {
                foreach (var x in receptions.Where(x => CalculateMoneyBackToPatientsAmount(x) > 0))
                {
                    var accountingObject = await context.AccountingObjects
                        .FirstOrDefaultAsync(z =>
                            z.ClinicId == centerInfo.ClinicId && z.OfficeId == centerInfo.OfficeId &&
                            z.Type == AccountingObjectType.Patient);
                    if (accountingObject == null)
                        throw new BadRequestException($"شخص حسابداری {x.FullName}  برای مرکز یافت نشد");
                    transactions.Add(await GetMoneyBackToPatientsPatientTransaction(
                            CalculateMoneyBackToPatientsAmount(x), // تسویه مبالغ به بیمار
                            accountingObject.Id, x.FullName, x.PatientId
                        )
                    );
                }
            }
            else
            {
                var accountingObject = await context.AccountingObjects
                    .FirstOrDefaultAsync(x =>
                        x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId &&
                        x.Type == AccountingObjectType.Patient);
                if (accountingObject == null)
                    throw new BadRequestException("شخص حسابداری  بیمار برای مرکز یافت نشد");
                transactions.Add(await GetMoneyBackToPatientsPatientTransaction(
                        moneyBackToPatientsAmount, // تسویه مبالغ به بیمار
                        accountingObject.Id, "تجمیعی پذیرش", 0
                    )
                );
            }
        }

        //ردیف یازدهم تغییرات عودت هزینه به بیمار
        var moneyBackToPatientsBankAmount = receptions.Where(x => x.MoneyBackToPatientsBankId != null).Sum(CalculateMoneyBackToPatientsAmount);
        if (moneyBackToPatientsBankAmount > 0)
        {
            if (!settings.ReceptionMoneyBackToPatientsAccMerge)
            {
                foreach (var x in receptions
                             .Where(x => CalculateMoneyBackToPatientsAmount(x) > 0 && x.MoneyBackToPatientsBankId != null))
                {
                    var (bankTitle, bankAccId) = await context.Banks.Where(y => y.Id == x.MoneyBackToPatientsBankId)
                        .Select(x => new ValueTuple<string, int>(x.Title, x.AccountId))
                        .FirstOrDefaultAsync();
                    if (bankAccId <= 0 || string.IsNullOrEmpty(bankTitle))
                        throw new BadRequestException($"بانک {x.FullName} مورد نظر یافت نشد");
                    transactions.Add(await GetMoneyBackToPatientsBankTransaction(
                            CalculateMoneyBackToPatientsAmount(x), // تسویه مبالغ به بیمار
                            (bankTitle, false), bankAccId
                        )
                    );
                }
            }
            else
            {
                // Banks are grouped by title from the navigation property. If
                // MoneyBackToPatientsBank is not loaded, every title is null and all receptions
                // fall into one group posted to the first reception's bank.
                var repReceptions = receptions.Where(x => CalculateMoneyBackToPatientsAmount(x) > 0 && x.MoneyBackToPatientsBankId != null);
                foreach (var bankName in repReceptions.Select(x => x.MoneyBackToPatientsBank?.Title)
                             .Distinct())
                {
                    var r = repReceptions.Where(x => x.MoneyBackToPatientsBank?.Title == bankName);
                    var amount = r.Sum(CalculateMoneyBackToPatientsAmount);
                    var (bankTitle, bankAccId) = await context.Banks.Where(y => y.Id == r.First().MoneyBackToPatientsBankId)
                        .Select(x => new ValueTuple<string, int>(x.Title, x.AccountId))
                        .FirstOrDefaultAsync();
                    if (bankAccId <= 0 || string.IsNullOrEmpty(bankTitle))
                        throw new BadRequestException($"بانک {r.First().MoneyBackToPatientsBank?.Title} مورد نظر یافت نشد");
                    transactions.Add(await GetMoneyBackToPatientsBankTransaction(
                            amount, // تسویه مبالغ به بیمار
                            (bankTitle, false), bankAccId
                        )
                    );
                }
            }
        }

        return transactions;
    }

    /// <summary>
    /// Returns the salary-calculator amount for the DoneServiceUser row that matches the service
    /// and user, or 0 if there is none. doctorName is not used.
    /// </summary>
    private async Task<long> CalculateDoctorAmountFromDoneService(DoneService doneService, int doctorId, string doctorName)
    {

        var doc = await context.DoneServiceUsers.FirstOrDefaultAsync(x => x.DoneService == doneService && x.UserId == doctorId);
        if (doc != null)
            return await salaryCalculatorService.CalculateUserAmountPaymentAsync(doc);
        return 0;
    }

    private async Task<long> CalculateAssistantAmountFromDoneService(DoneService doneService, int assistantId, string assistantName)
    {
        var asst = await context.DoneServiceUsers.FirstOrDefaultAsync(x => x.DoneService == doneService && x.UserId == assistantId);
        if (asst != null)
            return await salaryCalculatorService.CalculateUserAmountPaymentAsync(asst);
        return 0;
    }

    /// <summary>
    /// Credit line on the centre's patient account. The label gets the patient id only when one is
    /// given.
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
            Nature = AccountingTransactionNature.Creditor,
            CreditAmount = debtAmount,
            Sl = patientName + (patientId == null ? "" : " - بدهکار بیمار -" + patientId)
        };
    }

    /// <summary>
    /// Debit line on the patient account, even though the name says cred.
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
            Nature = AccountingTransactionNature.Debtor,
            DebitAmount = credAmount,
            Sl = patientName + (patientId == null ? "" : " - بستانکار بیمار -" + patientId)
        };
    }

    private async Task<AddAccountDocumentDto.TransactionDto> GetMoneyBackToPatientsPatientTransaction(long amount,
        int? accountingObjectId, string? patientName = null, int? patientId = null)
    {
        var setting = await centerSettingService.GetCenterSettingAsync();
        if (setting == null) throw new BadRequestException("تنظیمات مرکز یافت نشد");
        return new()
        {
            AccountingObjectId = accountingObjectId,
            AccountId = setting.MoneyBackToPatientsAccId,
            Nature = AccountingTransactionNature.Debtor,
            DebitAmount = amount,
            Sl = patientName + (patientId == null ? "" : " - " + patientId)
        };
    }

    /// <summary>
    /// The amount always goes into DebitAmount, even when Nature is Creditor. AccountId is 1 only
    /// if the title contains the marker text; otherwise it is the object id.
    /// </summary>
    private Task<AddAccountDocumentDto.TransactionDto> GetMoneyBackToPatientsBankTransaction(long amount,
        (string title, bool isDebtor) bank, int? accountingObjectId)
    {
        return Task.FromResult(new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            AccountId = bank.title.IndexOf("سند حسابداری بانک", StringComparison.OrdinalIgnoreCase) > -1 ? 1 : accountingObjectId,
            Nature = bank.isDebtor ? AccountingTransactionNature.Debtor : AccountingTransactionNature.Creditor,
            DebitAmount = amount,
            Sl = $"{bank.title} - {CleanText(bank.title)}"
        });
    }

    /// <summary>
    /// A linked insurance id switches AccountId to the fixed account 20. Without one, the object id
    /// is used.
    /// </summary>
    private Task<AddAccountDocumentDto.TransactionDto> GetInsuranceTransaction(long insuranceShare,
        int? accountingObjectId, string? insuranceName = null, int? insuranceId = null)
    {
        return Task.FromResult(new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            AccountId = insuranceId == null ? accountingObjectId : 20,
            Nature = AccountingTransactionNature.Debtor,
            DebitAmount = insuranceShare,
            Sl = insuranceName + (insuranceId == null ? "" : $" - {insuranceId}")
        });
    }
    private Task<AddAccountDocumentDto.TransactionDto> GetSupplementInsuranceTransaction(
        long supplementShareAmount,
        int? accountingObjectId, string? supplementInsuranceName = null, int? supplementInsuranceId = null)
    {
        return Task.FromResult(new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            AccountId = supplementInsuranceId == null ? accountingObjectId : 21,
            Nature = AccountingTransactionNature.Debtor,
            DebitAmount = supplementShareAmount,
            Sl = supplementInsuranceName + (supplementInsuranceId == null ? "" : $" - {supplementInsuranceId}")
        });
    }

    /// <summary>
    /// The discount always goes to the fixed account 18, with no accounting object.
    /// </summary>
    private Task<AddAccountDocumentDto.TransactionDto> GetDiscountTransaction(long discount)
    {
        return Task.FromResult(new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = null,
            AccountId = 18,
            Nature = AccountingTransactionNature.Debtor,
            DebitAmount = discount,
            Sl = "بدهکار مراکز درمانی هزینه تخفیف"
        });
    }

    /// <summary>
    /// With debtSettlement set, the amount moves to the credit side. Nature still follows isDebtor.
    /// </summary>
    private async Task<AddAccountDocumentDto.TransactionDto> GetBankTransaction(long amount,
        (string title, bool isDebtor) bank, int accountingObjectId, bool debtSettlement = false)
    {
        var setting = await centerSettingService.GetCenterSettingAsync();
        if (setting == null) throw new BadRequestException("تنظیمات مرکز یافت نشد");
        return new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            AccountId = bank.title.IndexOf("سند حسابداری بانک", StringComparison.OrdinalIgnoreCase) > -1 ? 1 : accountingObjectId,
            Nature = bank.isDebtor ? AccountingTransactionNature.Debtor : AccountingTransactionNature.Creditor,
            DebitAmount = debtSettlement ? 0 : amount,
            CreditAmount = debtSettlement ? amount : 0,
            Sl = $"{bank.title} - {CleanText(bank.title)}",
        };
    }
}
