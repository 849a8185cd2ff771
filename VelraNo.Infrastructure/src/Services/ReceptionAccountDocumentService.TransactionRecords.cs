/*
 * Turns a batch of receptions into the transaction lines of one accounting document. One pass over
 * the receptions adds amounts into dictionaries keyed by patient, insurance, supplementary
 * insurance, bank, doctor or assistant id. During the pass it caches names and user ids from the
 * database, so each id is queried at most once per call. Receptions in a debt-settlement group
 * take their own path, which records only settlement and overpayment totals. After the pass, the
 * collected ids go to the accounting service in one request, each total becomes a line through the
 * class's transaction helpers, and a final sale line carries the net of all totals.
 */
using System.Runtime.CompilerServices;
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class ReceptionAccountDocumentService: IReceptionAccountDocumentService, IScopedDependency
{
    /// <summary>
    /// Reads the receptions' payments, done services and service users in memory, not by query.
    /// Lines come out in a fixed order: patient debts, insurance, supplementary insurance, banks,
    /// overpayment banks, wallet, overpayment wallet, discount, patient credit, money back to
    /// patients and their banks, doctors, assistants, settlements, then the sale line. A helper
    /// that returns null adds no line.
    /// </summary>
    public async Task<List<AddAccountDocumentDto.TransactionDto>> GetTransactionRecordsAsync(List<Reception> receptions)
    {
        // Holds the total of positive reception discounts; it feeds the discount line and is also
        // added into the sale amount.
        long debtorAmount = 0;
        // Net amount of the final sale line, worked out once every reception has been summed.
        long credtorAmount = 0;
        // Each amount dictionary is keyed by the id of its party and filled with TryAdd, falling
        // back to += when the key exists, so several receptions of one party merge into one line.
        Dictionary<int ,long> patientDebts=new Dictionary<int, long>();
        Dictionary<int ,long> patientCredts=new Dictionary<int, long>();
        Dictionary<int ,long> patientMoneyBackToPatient=new Dictionary<int, long>();
        Dictionary<int ,long> insuranceShare=new Dictionary<int, long>();
        Dictionary<int ,long> supplementInsuranceShare=new Dictionary<int, long>();
        Dictionary<int ,long> banksAmount=new Dictionary<int, long>();
        // The two overpayment dictionaries collect the payments of settlement receptions, kept
        // apart from banksAmount and paidFromPatientWallet because their lines are built with the
        // overpayment flag set.
        Dictionary<int ,long> overPaymentBanksAmount=new Dictionary<int, long>();
        // Settlement totals per patient; they are subtracted in the sale amount and become one
        // line per patient near the end.
        Dictionary<int ,long> debtSettlement=new Dictionary<int, long>();
        Dictionary<int ,long> paidFromPatientWallet=new Dictionary<int, long>();
        Dictionary<int ,long> overPaymentpaidFromPatientWallet=new Dictionary<int, long>();
        Dictionary<int ,long> moneyBackToPatientBanks=new Dictionary<int, long>();
        Dictionary<int ,long> doctorShare=new Dictionary<int, long>();
        Dictionary<int ,long> assistantShare=new Dictionary<int, long>();
        // Name caches: patients and doctors map to (full name, user id), because accounts are
        // matched by user id while lines show the name. Banks also keep the cash flag. The line
        // loops index these caches directly, so an id missing from them throws
        // KeyNotFoundException there.
        Dictionary<int, (string, int)> _patientsInfo=new Dictionary<int, (string, int)>();
        Dictionary<int, (string, int)> _doctorsInfo=new Dictionary<int, (string, int)>();
        Dictionary<int, string> _assistantsInfo=new Dictionary<int, string>();
        Dictionary<int, string> _insurancesInfo=new Dictionary<int, string>();
        Dictionary<int, string> _supplementInsurancesInfo=new Dictionary<int, string>();
        Dictionary<int, (string,bool)> _bankInfo=new Dictionary<int, (string, bool)>();
        // Settlement groups already handled, so the receptions sharing one group produce a single
        // set of settlement entries.
        List<Guid> _debtSettlementGroups=new List<Guid>();
        // Read once per call; only its CalculateEmployeeFee switch is used below.
        var generalSetting = await centerSettingService.GetCenterSettingAsync();
        foreach (var reception in receptions)
        {
            
            //اگر پرداخت تسویه بود
            if (reception.DebtSettlementGroup!=null)
            {
                // A later reception of a group already seen is skipped entirely, because the first
                // reception of that group already pulled in the settlement payments of its related
                // receptions.
                if (_debtSettlementGroups.Contains(reception.DebtSettlementGroup.Value))
                    continue;
                _debtSettlementGroups.Add(reception.DebtSettlementGroup.Value);
                // The settlement path always caches the patient, since the settlement line and the
                // overpayment wallet line both need the patient's name and user id later.
                if (!_patientsInfo.TryGetValue(reception.PatientId, out var patientInfo))
                {
                    var patientName = await context.Patients
                        .Where(x => x.Id == reception.PatientId)
                        .Select(x => new { x.UserId, Name = x.User.FirstName + " " + x.User.LastName })
                        .FirstOrDefaultAsync();
                    // The projection keeps the user id for account matching; if no patient row
                    // matches, the null-forgiving access throws a NullReferenceException.
                    patientInfo = new (patientName!.Name, patientName.UserId);
                    _patientsInfo.Add(reception.PatientId, patientInfo);
                }
                // Only payments flagged DebtSettlement count toward the settled amount.
                var settlementAmount = reception.ReceptionPayments.Where(x => x is { DebtSettlement: true }).Sum(x => x.Amount);
                // This gathers the patient's other receptions in the batch that carry this same
                // non-empty settlement group. Their settlement payments are
                // added to this patient's settlement total.
                var relatedReceptions = receptions.Where(x => x.PatientId == reception.PatientId && x.DebtSettlementGroup == reception.DebtSettlementGroup && x.DebtSettlementGroup != Guid.Empty && x.Id != reception.Id).ToList();
                // Example: reception A in group G has a settlement payment of 100 and related
                // reception B has one of 50, so settlementAmount becomes 150 for that patient.
                settlementAmount += relatedReceptions.SelectMany(p => p.ReceptionPayments.Where(x => x is { DebtSettlement: true })).Sum(x=>x.Amount);
                // A patient can settle in several groups within one batch; those totals add up
                // under the same key.
                if(!debtSettlement.TryAdd(reception.PatientId,settlementAmount))
                    debtSettlement[reception.PatientId]+=settlementAmount;
                // ToList makes a new list, so the AddRange below leaves the reception's own
                // collection unchanged.
                var receptionPayments=reception.ReceptionPayments.ToList();
                // This appends to a copy of the reception's payment list, so the loop below also covers
                // the settlement payments of the related receptions. Every payment in that list
                // goes to the overpayment totals, not to the regular bank and wallet totals.
                receptionPayments.AddRange(relatedReceptions.SelectMany(p => p.ReceptionPayments.Where(rp => rp.DebtSettlement)));
                foreach (var item in receptionPayments)
                {
                    // Wallet payments are summed under the patient, all other payments under their
                    // bank.
                    if (item.PaidFromPatientAccount)
                    {
                        if(!overPaymentpaidFromPatientWallet.TryAdd(reception.PatientId, item.Amount))
                            overPaymentpaidFromPatientWallet[reception.PatientId] += item.Amount;
                    
                    }
                    else
                    {
                        // A non-wallet payment needs a BankId here, or .Value throws. The bank's
                        // name and cash flag are loaded once; a missing bank row caches the
                        // default tuple.
                        if (!_bankInfo.TryGetValue(item.BankId!.Value, out var bankInfo))
                        {
                            bankInfo = await context.Banks.Where(x => x.Id == item.BankId)
                                .Select(x => new ValueTuple<string, bool>(x.Name, x.IsCash)).FirstOrDefaultAsync();
                            _bankInfo.Add(item.BankId!.Value, bankInfo);
                        }
                        // Continuing the example: A's bank payment of 100 adds 100 under that
                        // bank, and B's wallet settlement payment of 50 adds 50 to the patient's
                        // overpayment wallet total.
                        if (!overPaymentBanksAmount.TryAdd(item.BankId!.Value, item.Amount))
                            overPaymentBanksAmount[item.BankId!.Value] += item.Amount;
                    }
                }
                // Settlement receptions skip the debt, credit, insurance, discount, payment and
                // fee steps that follow.
                continue;
            }
            //بدهی بیمار
            var patientDebt = reception.CalculatePatientDebt();
            if (patientDebt > 0)
            {
                if (!_patientsInfo.TryGetValue(reception.PatientId, out var patientInfo))
                {
                    var patientName = await context.Patients
                        .Where(x => x.Id == reception.PatientId)
                        .Select(x => new { x.UserId, Name = x.User.FirstName + " " + x.User.LastName })
                        .FirstOrDefaultAsync();
                    patientInfo = new (patientName!.Name, patientName.UserId);
                    _patientsInfo.Add(reception.PatientId, patientInfo);
                }
                // Debts from several receptions of one patient sum to one line; for example 200
                // and 300 give 500.
                if (!patientDebts.TryAdd(reception.PatientId,patientDebt))
                    patientDebts[reception.PatientId]+=patientDebt;
            }
            //مانده حساب بیمار
            var patientCred = reception.CalculatePatientCred();
            if (patientCred > 0)
            {
                if (!_patientsInfo.TryGetValue(reception.PatientId, out var patientInfo))
                {
                    var patientName = await context.Patients
                        .Where(x => x.Id == reception.PatientId)
                        .Select(x => new { x.UserId, Name = x.User.FirstName + " " + x.User.LastName })
                        .FirstOrDefaultAsync();
                    patientInfo = new (patientName!.Name, patientName.UserId);
                    _patientsInfo.Add(reception.PatientId, patientInfo);
                }
                if (!patientCredts.TryAdd(reception.PatientId,patientCred))
                    patientCredts[reception.PatientId]+=patientCred;
            }
            // Money returned to a patient is booked twice: under the patient, added in the sale
            // amount, and under the bank it came from, subtracted there.
            if (reception.MoneyBackToPatient > 0)
            {
                if (!_patientsInfo.TryGetValue(reception.PatientId, out var patientInfo))
                {
                    var patientName = await context.Patients
                        .Where(x => x.Id == reception.PatientId)
                        .Select(x => new { x.UserId, Name = x.User.FirstName + " " + x.User.LastName })
                        .FirstOrDefaultAsync();
                    patientInfo = new (patientName!.Name, patientName.UserId);
                    _patientsInfo.Add(reception.PatientId, patientInfo);
                }
                if (!patientMoneyBackToPatient.TryAdd(reception.PatientId,reception.MoneyBackToPatient))
                    patientMoneyBackToPatient[reception.PatientId]+=reception.MoneyBackToPatient;
                // A positive refund needs MoneyBackBankId, or .Value throws.
                if (!moneyBackToPatientBanks.TryAdd(reception.MoneyBackBankId!.Value,reception.MoneyBackToPatient))
                    moneyBackToPatientBanks[reception.MoneyBackBankId!.Value]+=reception.MoneyBackToPatient;
            }
            //سهم بیمه
            if (reception.InsuranceShare > 0)
            {
                // A positive insurance share needs InsuranceId; the insurance name is fetched once
                // per id.
                if (!_insurancesInfo.TryGetValue(reception.InsuranceId!.Value, out var insuranceName))
                {
                    insuranceName = await context.Insurances.Where(x => x.Id == reception.InsuranceId).Select(x => x.Name)
                        .FirstOrDefaultAsync();
                    _insurancesInfo.Add(reception.InsuranceId!.Value, insuranceName!);
                }
                if (!insuranceShare.TryAdd(reception.InsuranceId.Value, reception.InsuranceShare))
                    insuranceShare[reception.InsuranceId!.Value] += reception.InsuranceShare;
            }
            //سهم بیمه تکمیلی
            var supplementShareAmount = reception.CalculateSupplementShareAmount();
            if (supplementShareAmount > 0)
            {
                if (!_supplementInsurancesInfo.TryGetValue(reception.SupplementInsuranceId!.Value, out var supplementaryInsurance))
                {
                    supplementaryInsurance =
                        await context.SupplementaryInsurances.Where(x => x.Id == reception.SupplementInsuranceId).Select(x => x.Title)
                            .FirstOrDefaultAsync();
                    _supplementInsurancesInfo.Add(reception.SupplementInsuranceId!.Value, supplementaryInsurance!);
                }
                if (!supplementInsuranceShare.TryAdd(reception.SupplementInsuranceId!.Value, supplementShareAmount))
                    supplementInsuranceShare[reception.SupplementInsuranceId!.Value] += supplementShareAmount;
            }
            //تخفیفات پذیرش
            var discountAmount = reception.CalculateDiscounts();
            if (discountAmount > 0)
                debtorAmount += discountAmount;
            //پرداخت از بانک و کیف پول
            
            foreach (var item in (reception.ReceptionPayments)??new List<ReceptionPayment>())
            {
                // Same split as the settlement path, wallet by patient and the rest by bank, but
                // into the regular totals.
                if (item.PaidFromPatientAccount)
                {
                    if (!_patientsInfo.TryGetValue(reception.PatientId, out var patientInfo))
                    {
                        var patientName = await context.Patients
                            .Where(x => x.Id == reception.PatientId)
                            .Select(x => new { x.UserId, Name = x.User.FirstName + " " + x.User.LastName })
                            .FirstOrDefaultAsync();
                        patientInfo = new (patientName!.Name, patientName.UserId);
                        _patientsInfo.Add(reception.PatientId, patientInfo);
                    }
                    if (!paidFromPatientWallet.TryAdd(reception.PatientId,item.Amount))
                        paidFromPatientWallet[reception.PatientId]+=item.Amount;
                }
                else
                {
                    if (!_bankInfo.TryGetValue(item.BankId!.Value, out var bankInfo))
                    {
                        bankInfo = await context.Banks.Where(x => x.Id == item.BankId)
                            .Select(x => new ValueTuple<string, bool>(x.Name, x.IsCash)).FirstOrDefaultAsync();
                        _bankInfo.Add(item.BankId!.Value, bankInfo);
                    }
                    if (!banksAmount.TryAdd(item.BankId!.Value, item.Amount))
                        banksAmount[item.BankId!.Value] += item.Amount;
                }
            }
            
            // Doctor and assistant shares are worked out only when the center setting enables
            // employee fees; otherwise both dictionaries stay empty and add nothing to the sale
            // amount.
            if (generalSetting.Accounting.CalculateEmployeeFee)
            {
                // A done service can list several doctors and assistants in DoneServiceUsers; each
                // listed person gets a share computed from that done service.
                foreach (var item in (reception.DoneServices)??new List<DoneService>())
                {
                    //محاسبه سهم پزشک
                    //پزشکان ارائه دهنده خدمت
                    if (item.DoneServiceUsers?.Where(x => x.DoctorId != null).Select(x => x.DoctorId!.Value).ToList()
                        ?.Any() == true)
                    {
                        foreach (var doctorId in item.DoneServiceUsers?.Where(x => x.DoctorId != null)
                                     .Select(x => x.DoctorId!.Value).ToList()!)
                        {
                            // Doctors are cached by doctor id together with their user id, because
                            // doctor accounts are matched by user id later.
                            if (!_doctorsInfo.TryGetValue(doctorId, out var doctorInfo))
                            {
                                var doctorName = await context.Doctors.Where(x => x.Id == doctorId).Select(x => new
                                    { x.UserId, Name = x.User.FirstName + " " + x.User.LastName }).FirstOrDefaultAsync();
                                doctorInfo = new(doctorName!.Name, doctorName.UserId);
                                _doctorsInfo.Add(doctorId, doctorInfo);
                            }
                            // The share is computed per done service and doctor. A zero result
                            // adds nothing, while a negative one still changes the total.
                            var doctorAmount = await CalculateDoctorAmountFromDoneService(item, doctorId, doctorInfo.Item1);
                            if (doctorAmount != 0)
                            {
                                if (!doctorShare.TryAdd(doctorId, doctorAmount))
                                    doctorShare[doctorId] += doctorAmount;
                            }
                        }
                    }
                    //محاسبه سهم دستیار
                    //دستیاران ارائه دهنده خدمت
                    if (item.DoneServiceUsers?.Where(x => x.AssistantId != null).Select(x => x.AssistantId!.Value)
                        .ToList()?.Any() == true)
                    {
                        foreach (var assistantId in item.DoneServiceUsers?.Where(x => x.AssistantId != null)
                                     .Select(x => x.AssistantId!.Value).ToList()!)
                        {
                            
                            if (!_assistantsInfo.TryGetValue(assistantId, out var assistantInfo))
                            {
                                // Assistant ids are looked up in Users, so they are user ids; the
                                // assistant account is later matched by UserId against this same
                                // id.
                                assistantInfo = await context.Users.Where(x => x.Id == assistantId)
                                    .Select(x => x.FirstName + " " + x.LastName).FirstOrDefaultAsync();
                                _assistantsInfo.Add(assistantId, assistantInfo!);
                            }
                            // Same rule as for doctors: only nonzero shares are summed.
                            var assistantAmount=await CalculateAssistantAmountFromDoneService(item,assistantId,assistantInfo);
                            if (assistantAmount != 0)
                            {
                                if (!assistantShare.TryAdd(assistantId, assistantAmount))
                                    assistantShare[assistantId] += assistantAmount;
                            }
                        }
                    }
                }
            }
        }

        // One side is patient debts, insurance and supplementary shares, bank and wallet payments
        // including overpayments, discounts and money back to patients. The other side is doctor
        // and assistant shares, patient credit, refund banks and settlements, and is subtracted.
        // Example: debt 300, insurance 500, bank payment 200 and doctor share 400 give 300 + 500 +
        // 200 − 400 = 600.
        credtorAmount += patientDebts.Sum(x => x.Value) +
                         insuranceShare.Sum(x => x.Value) +
                         supplementInsuranceShare.Sum(x => x.Value) +
                         banksAmount.Sum(x => x.Value) +
                         debtorAmount + paidFromPatientWallet.Sum(x => x.Value) +
                         patientMoneyBackToPatient.Sum(x => x.Value) +
                         overPaymentBanksAmount.Sum(x => x.Value) +
                         overPaymentpaidFromPatientWallet.Sum(x => x.Value) -
                         (assistantShare.Sum(x => x.Value) +
                          doctorShare.Sum(x => x.Value) +
                          patientCredts.Sum(x => x.Value) +
                          moneyBackToPatientBanks.Sum(x => x.Value) +
                          debtSettlement.Sum(x => x.Value));
        //سند حسابداری رو میخواهیم
         var transactionRecords = new List<AddAccountDocumentDto.TransactionDto>();
         // Ids from all six patient-keyed totals are merged and de-duplicated, so a patient with
         // debt, wallet payments and a settlement is requested once.
         var patientIds = new List<int>();
         patientIds.AddRange(debtSettlement.Select(x => x.Key));
         patientIds.AddRange(patientCredts.Select(x => x.Key));
         patientIds.AddRange(patientDebts.Select(x => x.Key));
         patientIds.AddRange(paidFromPatientWallet.Select(x => x.Key));
         patientIds.AddRange(overPaymentpaidFromPatientWallet.Select(x=>x.Key));
         patientIds.AddRange(patientMoneyBackToPatient.Select(x=>x.Key));
         patientIds = patientIds.Distinct().ToList();
         // Overpayment banks are added to this list too. Their lines look up the bank account
         // among the returned bank accounts like the others.
         var banks = new List<int>();
         banks.AddRange(banksAmount.Select(x => x.Key));
         banks.AddRange(overPaymentBanksAmount.Select(x => x.Key));
         banks.AddRange(moneyBackToPatientBanks.Select(x => x.Key));
         // Distinct avoids asking twice for a bank used for payments, overpayments and refunds
         // alike.
         banks = banks.Distinct().ToList();
         
         // One request returns the accounting objects for every party in the document; the loops
         // below only search these lists and never query per line.
         var dto = await accountingService.GetAccountingObjectForAccountDocumentAsync(new AddReceptionAccountingObjectDto()
         {
             AssistantIds = assistantShare.Select(x => x.Key).ToArray(),
             DoctorIds = doctorShare.Select(x => x.Key).ToArray(),
             InsuranceIds = insuranceShare.Select(x => x.Key).ToArray(),
             PatientIds = patientIds.ToArray(),
             SupplementInsuranceIds = supplementInsuranceShare.Select(x => x.Key).ToArray(),
             Banks = banks.ToArray()
         });

         // Patient-keyed lines find the account by the cached user id, not by patient id.
         foreach (var (patientId, amount) in patientDebts)
         {
             var patientInfo=_patientsInfo[patientId];
             var ap = dto.PatientAcc.FirstOrDefault(x => x.UserId == patientInfo.Item2);
             var transaction = await GetPatientDebtTransaction(amount,ap.AccountingObjectId,patientInfo.Item1);
             if (transaction != null)
                    transactionRecords.Add(transaction);
         }
         // Insurance accounts are matched directly by insurance id.
         foreach (var (insuranceId, amount) in insuranceShare)
         {
             var insuranceName = _insurancesInfo[insuranceId];
             var ap = dto.InsuranceAcc.FirstOrDefault(x => x.InsuranceId == insuranceId);
             var transaction = await GetInsuranceTransaction(amount,ap.AccountingObjectId,insuranceName);
             if(transaction!=null)
                 transactionRecords.Add(transaction);
         }
         foreach (var (insuranceId, amount) in supplementInsuranceShare)
         {
             var insuranceName = _supplementInsurancesInfo[insuranceId];
             var ap = dto.SupplementInsuranceAcc.FirstOrDefault(x => x.SupplementInsuranceId == insuranceId);
             var transaction = await GetSupplementInsuranceTransaction(amount,ap.AccountingObjectId,insuranceName);
             if(transaction!=null)
                 transactionRecords.Add(transaction);
         }
         // Regular bank totals; the cached tuple passes both name and cash flag to the helper.
         foreach (var (bankId, amount) in banksAmount)
         {
             var bankInfo = _bankInfo[bankId];
             var ap = dto.BanksAcc.FirstOrDefault(x => x.BankId == bankId)!;
             var transaction = await GetBankTransaction(amount,bankInfo,ap.AccountingObjectId);
             if(transaction!=null)
                 transactionRecords.Add(transaction);
         }
         foreach (var (bankId, amount) in overPaymentBanksAmount)
         {
             var bankInfo = _bankInfo[bankId];
             var ap = dto.BanksAcc.FirstOrDefault(x => x.BankId == bankId)!;
             // The trailing true marks these as overpayment lines; otherwise they are built like
             // the regular bank lines above.
             var transaction = await GetBankTransaction(amount,bankInfo,ap.AccountingObjectId,true);
             if(transaction!=null)
                 transactionRecords.Add(transaction);
         }
         foreach (var (patientId, amount) in paidFromPatientWallet)
         {
             var patientInfo=_patientsInfo[patientId];
             var ap = dto.PatientAcc.FirstOrDefault(x => x.UserId == patientInfo.Item2);
             // The second argument is left null, and false marks a regular wallet payment, unlike
             // the overpayment loop below, which passes true.
             var transaction = await GetPatientBalanceTransactionAsync(amount,null,ap.AccountingObjectId,patientInfo.Item1,false);
             if (transaction != null)
                 transactionRecords.Add(transaction);
         }
         foreach (var (patientId, amount) in overPaymentpaidFromPatientWallet)
         {
             var patientInfo=_patientsInfo[patientId];
             var ap = dto.PatientAcc.FirstOrDefault(x => x.UserId == patientInfo.Item2);
             var transaction = await GetPatientBalanceTransactionAsync(amount,null,ap.AccountingObjectId,patientInfo.Item1,true);
             if (transaction != null)
                 transactionRecords.Add(transaction);
         }
         // One discount line covers the whole batch's discount total; if the helper returns null,
         // no line is added.
         var discountTransaction = await GetDiscountTransaction(debtorAmount);
         if (discountTransaction != null) transactionRecords.Add(discountTransaction);
        // Patient credit lines come after the discount line; a null result from the helper is
        // skipped.
        foreach (var (patientId, amount) in patientCredts)
        {
            var patientInfo=_patientsInfo[patientId];
            var ap = dto.PatientAcc.FirstOrDefault(x => x.UserId == patientInfo.Item2);
            var transaction = await GetPatientCredTransaction(amount,ap.AccountingObjectId,patientInfo.Item1);
            if (transaction != null)
                transactionRecords.Add(transaction);
        }
        // Refund lines on the patient side, one per patient with the summed refund.
        foreach (var (patientId, amount) in patientMoneyBackToPatient)
        {
            var patientInfo=_patientsInfo[patientId];
            var ap = dto.PatientAcc.FirstOrDefault(x => x.UserId == patientInfo.Item2);
            var transaction = await GetMoneyBackToPatientsPatientTransaction(amount,ap.AccountingObjectId,patientInfo.Item1);
            if (transaction != null)
                transactionRecords.Add(transaction);
        }
        // The bank side of refunds, keyed by MoneyBackBankId.
        foreach (var (bankId, amount) in moneyBackToPatientBanks)
        {
            var bankInfo = _bankInfo[bankId];
            var ap = dto.BanksAcc.FirstOrDefault(x => x.BankId == bankId)!;
            var transaction = await GetMoneyBackToPatientsBankTransaction(amount,bankInfo,ap.AccountingObjectId);
            if(transaction!=null)
                transactionRecords.Add(transaction);
        }
        foreach (var (doctorId, doctorAmount) in doctorShare)
        {
            var doctorInfo = _doctorsInfo[doctorId];
            // First throws InvalidOperationException if the accounting service returned no account
            // for the doctor's user id, unlike the FirstOrDefault lookups used for patients and
            // insurers.
            var ap = dto.DoctorAcc.First(x => x.UserId == doctorInfo.Item2);
            var transaction = await GetReceptionCostAsync(doctorAmount,ap.AccountingObjectId,doctorInfo.Item1);
            if (transaction != null)
                transactionRecords.Add(transaction);
        }
        foreach (var (assistantId, assistantAmount) in assistantShare)
        {
            var assistantInfo = _assistantsInfo[assistantId];
            // Assistant accounts are matched by the assistant id itself, which is a user id.
            var ap = dto.AssistantAcc.First(x => x.UserId == assistantId);
            var transaction = await CreateAssistantCreditTransactionAsync(assistantAmount,ap.AccountingObjectId,assistantInfo);
            if (transaction != null)
                transactionRecords.Add(transaction);
        }
        // One settlement line per patient with that patient's summed settlement amount.
        foreach (var (patientId, amount) in debtSettlement)
        {
            var patientInfo=_patientsInfo[patientId];
            var ap = dto.PatientAcc.First(x => x.UserId == patientInfo.Item2);
            // The first argument is passed as null and the settled amount as the second.
            var transaction = await PatientDebtCreditAsync(null,amount,ap.AccountingObjectId,patientInfo.Item1);
            if (transaction != null)
                transactionRecords.Add(transaction);
        }
        // The sale line comes last, with the net amount worked out after the reception loop.
        var saleTransaction=await Sale_Rc_RcItem(credtorAmount);
        if (saleTransaction != null) transactionRecords.Add(saleTransaction);
        // Lines are returned in the order they were added. An empty batch still calls the
        // accounting service with empty id arrays and reaches the discount and sale helpers with
        // amounts of zero.
        return transactionRecords;
    }
}
