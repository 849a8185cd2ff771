/*
 * Builds the list of accounting-document transaction lines for one reception. It reads the center
 * settings and the patient's name, then fetches in one call the accounting objects for the
 * patient, the insurers, the doctors, the assistants and the payment banks. Lines are then added
 * in a fixed order: patient debt, insurance, supplementary insurance, one line per payment,
 * discounts, optional fee lines per doctor and per assistant, and last a sale line built from all
 * the others. Any helper may return null, and no line is added then, so the returned list holds no
 * null entries.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services;

public partial class ReceptionAccountDocumentService : IReceptionAccountDocumentService, IScopedDependency
{
    private async Task<List<AddAccountDocumentDto.TransactionDto?>> GetTransactionDtos(Reception reception)
    {
        #region Get Accounting

        // Read first because its Accounting.CalculateEmployeeFee flag decides later whether the
        // doctor and assistant fee lines are built at all.
        CenterSettingDto dto = await centerSettingService.GetCenterSettingAsync();

        List<AddAccountDocumentDto.TransactionDto?> transactionDtos = new List<AddAccountDocumentDto.TransactionDto?>();

        // Projects the patient's user name into a single string, which later labels the patient
        // debt line and any wallet-payment lines.
        var patient = await context.Patients.Where(x => x.Id == reception.PatientId)
            .Select(x =>
                new
                {
                    UserId = x.UserId,
                    FullName = x.User.FirstName + " " + x.User.LastName
                }).FirstOrDefaultAsync();

        // Uses the reception's own doctor if set, otherwise the first done-service user with a
        // positive DoctorId; its account is requested with those of every done-service doctor
        // (the fee lines below post to each). Null means no doctor account is requested.
        int? docId = reception.DoctorId ?? reception.DoneServices.SelectMany(x => x.DoneServiceUsers)
            .FirstOrDefault(x => x.DoctorId > 0)?.DoctorId;

        // Picks the assistant the same way the doctor is picked above: the reception's own
        // assistant first, otherwise the first done-service user with a positive AssistantId.
        int? assistId = reception.AssistantId ?? reception.DoneServices.SelectMany(x => x.DoneServiceUsers)
            .FirstOrDefault(x => x.AssistantId > 0)?.AssistantId;

        // دریافت حساب معین طرف حساب و بیمه
        var accountingObjectResult = await accountingService.GetAccountingObjectForAccountDocumentAsync(
            new AddReceptionAccountingObjectDto()
            {
                AssistantIds = assistId != null ? reception.DoneServices.SelectMany(x => x.DoneServiceUsers).Where(x => x.AssistantId > 0).Select(x => x.AssistantId!.Value).Prepend(assistId.Value).Distinct().ToArray() : [],
                DoctorIds = docId != null ? reception.DoneServices.SelectMany(x => x.DoneServiceUsers).Where(x => x.DoctorId > 0).Select(x => x.DoctorId!.Value).Prepend(docId.Value).Distinct().ToArray() : [],
                InsuranceIds = reception.InsuranceId == null ? [] : [reception.InsuranceId.Value],
                PatientIds = [reception.PatientId],
                SupplementInsuranceIds = reception.SupplementInsuranceId == null
                    ? []
                    : [reception.SupplementInsuranceId.Value],
                Banks = reception.ReceptionPayments.Where(x => x.BankId > 0).Select(x => x.BankId.Value).ToArray()
            });
        #endregion

        // The debt amount comes from the reception itself. The account is the first patient
        // accounting object returned, or null if none came back.
        var patientDebtTransaction = await GetPatientDebtTransaction(
            reception.CalculatePatientDebt(),
            accountingObjectResult.PatientAcc.FirstOrDefault()?.AccountingObjectId,
            patient.FullName);

        if(patientDebtTransaction != null)
            transactionDtos.Add(patientDebtTransaction);

        // Uses the reception's stored insurance share together with the first insurance account,
        // and passes the insurance id through as a named argument.
        var insuranceTransaction = await GetInsuranceTransaction(
            reception.InsuranceShare,
            accountingObjectResult.InsuranceAcc.FirstOrDefault()?.AccountingObjectId,
            insuranceId: reception.InsuranceId);

        if (insuranceTransaction != null)
        {
            transactionDtos.Add(insuranceTransaction);
        }

        // Unlike the insurance share, the supplementary share is calculated by the reception
        // rather than read from a stored value.
        var service =
            reception.CalculateSupplementShareAmount();

        var supplementInsuranceTransaction = await GetSupplementInsuranceTransaction(service,
            accountingObjectResult.SupplementInsuranceAcc.FirstOrDefault()?.AccountingObjectId,
            supplementInsuranceId: reception.SupplementInsuranceId);

        if (supplementInsuranceTransaction != null)
        {
            transactionDtos.Add(supplementInsuranceTransaction);
        }

        // A null payment collection is treated as empty, so no payment lines are added.
        foreach (var item in reception.ReceptionPayments ?? new List<ReceptionPayment>())
        {
            // A wallet payment posts against the same patient account as the debt line, not
            // against a bank.
            if (item.PaidFromPatientAccount)
            {
                var paidFromPatientWalletTransaction = await GetPatientBalanceTransactionAsync(item.Amount, reception.PatientId,
                    accountingObjectResult.PatientAcc.FirstOrDefault()?.AccountingObjectId,
                    patient.FullName,
                    false);
                if (paidFromPatientWalletTransaction != null)
                {
                    transactionDtos.Add(paidFromPatientWalletTransaction);
                }
            }
            else
            {
                // Matches this payment's bank to the bank accounting objects requested above. Only
                // payments with a positive BankId were included in that request.
                var bankNameIsCash = accountingObjectResult.BanksAcc.FirstOrDefault(x => x.BankId == item.BankId);
                // Queries the database once per bank payment for the bank's name and its cash
                // flag, packed into a tuple for GetBankTransaction.
                var bankAndIsCash = await context.Banks.Where(x => x.Id == item.BankId)
                    .Select(x => new ValueTuple<string, bool>(x.Name, x.IsCash))
                    .FirstOrDefaultAsync();

                var bankTransaction = await GetBankTransaction(
                    item.Amount,
                    bankAndIsCash,
                    bankNameIsCash!.AccountingObjectId, debtSettlement: false);

                if (bankTransaction != null)
                {
                    transactionDtos.Add(bankTransaction);
                }
            }
        }

        // Discounts are computed by the reception. The discount line is given no account object
        // here.
        var discounts = reception.CalculateDiscounts();

        var discountTransaction = await GetDiscountTransaction(discounts);
        if (discountTransaction != null)
        {
            transactionDtos.Add(discountTransaction);
        }

        #region آماده سازی ردیف حساب سود سهم پزشک

        // When the setting is off, the document gets no doctor or assistant fee lines.
        if (dto.Accounting.CalculateEmployeeFee)
        {
            // Name dictionaries cache database lookups across done services. Fee dictionaries add
            // up each person's amounts over all services.
            var doctorName = new Dictionary<int, string>();
            var doctorFee = new Dictionary<int, long>();
            var assistantName = new Dictionary<int, string>();
            var assistantFee = new Dictionary<int, long>();

            foreach (var doneService in reception.DoneServices ?? new List<DoneService>())
            {
                // If DoneServiceUsers is null, docs is null, and the `== true` test below skips
                // the block.
                var docs = doneService.DoneServiceUsers?.Where(x => x.DoctorId is > 0).Select(x=>x.DoctorId!.Value).ToList();

                if (docs?.Any() == true)
                {
                    foreach (var doctorId in docs)
                    {
                        // اگر نام پزشک از قبل گرفته نشده باشد
                        if (!doctorName.TryGetValue(doctorId, out var dName))
                        {
                            //گرفتن نام دوباره از دیتابیس
                            dName = await context.Doctors.Where(x => x.Id == doctorId)
                                .Select(x => x.User.FirstName + " " + x.User.LastName).FirstOrDefaultAsync();

                            // The name is cached even when the lookup returns null, so a later
                            // service with the same doctor does not query again.
                            doctorName.Add(doctorId, dName);
                        }

                        var value =
                            await CalculateDoctorAmountFromDoneService(doneService, doctorId, dName);

                        // Zero amounts are left out, so a doctor whose every amount is zero gets
                        // no entry and no fee line.
                        if (value != 0)
                        {
                            // A doctor who appears in several services, or twice in one service,
                            // has each amount added to the same total.
                            if (!doctorFee.TryAdd(doctorId, value))
                            {
                                doctorFee[doctorId] += value;
                            }
                        }
                    }
                }


                var assistants = doneService.DoneServiceUsers?.Where(x => x.AssistantId is > 0).Select(x=>x.AssistantId!.Value).ToList();

                if (assistants?.Any() == true)
                {
                    foreach (var assistantId in assistants)
                    {
                        if (!assistantName.TryGetValue(assistantId, out var aName))
                        {
                            // The assistant's name comes from Users, not from a separate assistant
                            // table.
                            aName = await context.Users.Where(x => x.Id == assistantId)
                                .Select(x => x.FirstName + " " + x.LastName).FirstOrDefaultAsync();
                            assistantName.Add(assistantId, aName);
                        }


                        var value =
                            await CalculateAssistantAmountFromDoneService(doneService, assistantId, aName);

                        if (value != 0)
                        {
                            if (!assistantFee.TryAdd(assistantId, value))
                            {
                                assistantFee[assistantId] += value;
                            }
                        }
                    }
                }
            }

            #region ردیف حساب سود پزشک
            // The proportional split below divides by the sum of all doctor fees, which only runs
            // when at least one doctor has a fee.
            if (doctorFee.Count != 0)
            {
                foreach (var drItem in doctorFee)
                {
                    // The reception's type-5 modifier total is shared among the doctors in
                    // proportion to their fees, so it is taken off the fee lines once.
                    var serviceModifierTotal = reception.DoneServices.Where(x => x.ServiceTypeId == 5)
                        .Sum(x => x.ServiceNetModifier);

                    // Fee lines subtract half of the reception's service discount, and the
                    // assistant share below subtracts the other half; that half is shared among
                    // the doctors like the modifier. Because this is integer division when
                    // ServiceDiscount is integral, an odd discount of 7 takes 3 from the fees.
                    var docShare = drItem.Value - (serviceModifierTotal + reception.ServiceDiscount / 2) * drItem.Value / doctorFee.Values.Sum();

                    // Each doctor's line posts to that doctor's own accounting object, matched by
                    // the doctor's user id like the consolidated voucher does.
                    var doctorUserId = await context.Doctors.Where(x => x.Id == drItem.Key).Select(x => x.UserId).FirstOrDefaultAsync();
                    // First requires that the accounting lookup returned an account for this
                    // doctor's user id, and throws InvalidOperationException otherwise.
                    var transactionDto = await GetReceptionCostAsync(docShare, accountingObjectResult.DoctorAcc.First(x => x.UserId == doctorUserId).AccountingObjectId, doctorName[drItem.Key]);
                    if (transactionDto is not null)
                    {
                        transactionDtos.Add(transactionDto);
                    }
                }
            }
            #endregion



            #region ردیف حساب سود دستیار
            // Skipped when no assistant had a non-zero amount, so the divisor below is never an
            // empty sum.
            if (assistantFee.Count != 0)
            {
                foreach (var asItem in assistantFee)
                {
                    // Summed over all done services and, with the other half of the discount,
                    // shared among the assistants in proportion to their shares.
                    var hospitalFeeModifierTotal = reception.DoneServices
                        .Sum(x => x.AssistantHospitalFeeModifier);

                    // Same split as the doctor lines. With a single assistant, the whole modifier
                    // total plus half the discount comes off that assistant's share.
                    var assistantShare = asItem.Value - (hospitalFeeModifierTotal + reception.ServiceDiscount / 2) * asItem.Value / assistantFee.Values.Sum();

                    // Like the doctor lines, each assistant line posts to that assistant's own
                    // account; an assistant id is the user id.
                    var transactionDto = await CreateAssistantCreditTransactionAsync(assistantShare, accountingObjectResult.AssistantAcc.First(x => x.UserId == asItem.Key).AccountingObjectId,
                        assistantName[asItem.Key]);
                    if (transactionDto is not null)
                    {
                        transactionDtos.Add(transactionDto);
                    }
                }
            }
            #endregion
        }

        #region سند حسابداری با اطلاعات تشکیل شده برگشت می خورد

        // The sale line is derived from the lines collected so far, so it must be added last. Any
        // line appended after it would not be reflected in it.
        var saleTransaction = await Sale_Cost_RcItem(transactionDtos);

        if (saleTransaction != null)
        {
            transactionDtos.Add(saleTransaction);
        }
        #endregion

        // The lines are returned in the order they were added, with the sale line last when
        // present.
        return transactionDtos;
        #endregion
    }
}
