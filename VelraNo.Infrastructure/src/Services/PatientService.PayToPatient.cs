/*
 * Pays a patient's credit back as one confirmed receipt-and-payment document in the external
 * accounting service. The patient's balance is read first, and the call goes on only when that
 * balance is negative, meaning the center owes the patient, and is large enough to cover
 * TotalPaidAmount. Accounting objects for the patient and the chosen banks are fetched in one
 * call. Each payment becomes a creditor line, and one debtor line for the patient's total
 * completes the document.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class PatientService : IPatientService, IScopedDependency
{
    /// <summary>
    /// Pays the patient's credit in this center back from the given banks: the reverse of
    /// DebtSettlementAsync, one confirmed document whose bank lines are creditor and whose patient
    /// line is debtor. The credit is a negative balance; paying more than it is refused.
    /// </summary>
    public async Task PayToPatientAsync(PayToPatientDto payToPatientDto)
    {
        Ensure.ArgumentNotNull(payToPatientDto, nameof(payToPatientDto));

        long patientBalance = await GetPatientBalanceAsync(new GetPatientBalanceDto
        {
            OfficeId = payToPatientDto.OfficeId,
            ClinicId = payToPatientDto.ClinicId,
            PatientId = payToPatientDto.PatientId
        });

        if (patientBalance >= 0)
            throw new BadRequestException("این بیمار در این مرکز طلبی ندارد");

        // With a balance of -500, a total of 500 passes and 501 is refused. The check uses
        // TotalPaidAmount, not the sum of the payment lines.
        if (payToPatientDto.TotalPaidAmount > -patientBalance)
            throw new BadRequestException("جمع مبالغ پرداختی نمی تواند بیشتر از طلب بیمار باشد");

        var accountingObjects = await albenorAccountingService.GetAccountingObjectForAccountDocumentAsync(new AddReceptionAccountingObjectDto
        {
            PatientIds = [payToPatientDto.PatientId],
            Banks = [.. payToPatientDto.Payments.Select(x => x.BankId)]
        });

        List<AddAccountDocumentDto.TransactionDto> transactions = [];
        foreach (var item in payToPatientDto.Payments)
        {
            // The bank name is read once per payment and is used only in the line's description.
            // An unknown bank leaves the name empty in that text.
            var bankName = await context.Banks.Where(x => x.Id == item.BankId).Select(x => x.Name).FirstOrDefaultAsync();
            // The accounting object is the first bank account whose BankId matches, and it is null
            // when none matches.
            transactions.Add(new AddAccountDocumentDto.TransactionDto
            {
                AccountingObjectId = accountingObjects.BanksAcc.FirstOrDefault(x => x.BankId == item.BankId)?.AccountingObjectId,
                Amount = Convert.ToDecimal(item.Amount),
                TransactionType = AccountTransactionType.Creditor,
                SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(AccountingAction.BankWithdraw),
                Description = $"تراکنش برداشت از حساب {bankName} بابت پرداخت به بیمار"
            });
        }

        var patientName = await context.Patients
            .Where(x => x.Id == payToPatientDto.PatientId)
            .Select(x => x.User.FirstName + " " + x.User.LastName)
            .FirstOrDefaultAsync();
        // The debtor amount is TotalPaidAmount, while the creditor lines carry each payment's own
        // Amount. First() throws when no accounting object is returned for the patient.
        transactions.Add(new()
        {
            AccountingObjectId = accountingObjects.PatientAcc.First().AccountingObjectId,
            Amount = Convert.ToDecimal(payToPatientDto.TotalPaidAmount),
            TransactionType = AccountTransactionType.Debtor,
            SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(AccountingAction.PatientCredit),
            Description = $"تراکنش پرداخت طلب بیمار {patientName}"
        });

        // The document is added with Confirmed status, with the current HTTP user's id as its
        // creator.
        await albenorAccountingService.AddAccountDocumentAsync(new AddAccountDocumentDto
        {
            Transactions = [.. transactions],
            Type = AccountingDocumentType.ReceiptAndPayment,
            Status = AccountDocumentStatus.Confirmed,
            RegisterDate = DateTime.Now,
            Description = "سند پرداخت به بیمار",
            CreatorId = httpContextAccessor.HttpContext.User.Identity!.GetUserId().ToString(),
            CustomType = 5,
        });
    }
}
