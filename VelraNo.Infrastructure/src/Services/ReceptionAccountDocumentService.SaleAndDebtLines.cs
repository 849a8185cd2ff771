/*
 * Builds single transaction lines for a reception's account document: sale credits, a balancing
 * sale credit, patient debt and credit lines, and a supplementary insurance debit. Each line's
 * subsidiary account comes from GetDefaultActionSubIdAsync for the matching accounting action.
 * Most builders return null when their amount is not positive, and the patient and insurance
 * builders also return null when no accounting object is given, so callers can skip the line.
 * Names come from the passed value or, when that is null, a database lookup by id; having neither
 * throws.
 */
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;

namespace VelraNo.Infrastructure.Services;

public partial class ReceptionAccountDocumentService : IReceptionAccountDocumentService, IScopedDependency
{
    /// <summary>
    /// Creates a creditor line for the sale amount against the default sale subsidiary account. A
    /// zero or negative amount returns null before any account lookup.
    /// </summary>
    private async Task<AddAccountDocumentDto.TransactionDto?> Sale_Rc_RcItem(long saleAmount)
    {
        if (saleAmount <= 0) return null;

        return new AddAccountDocumentDto.TransactionDto
        {
            Amount = saleAmount,
            TransactionType = AccountTransactionType.Creditor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.Sale),
            Description = "فروش"
        };
    }
    /// <summary>
    /// Balances the given lines with a creditor sale entry for the amount by which debits exceed
    /// credits. Example: debits of 500 and 300 against a credit of 600 give a creditor line of 200.
    /// If credits equal or exceed debits, it returns null. Lines of any other transaction type are
    /// left out of both sums.
    /// </summary>
    private async Task<AddAccountDocumentDto.TransactionDto?> Sale_Cost_RcItem(List<AddAccountDocumentDto.TransactionDto> transactions)
    {
        var allDebt = transactions.Where(x => x.TransactionType == AccountTransactionType.Debtor)
         .Sum(x => x.Amount);
        var allCredit = transactions.Where(x => x.TransactionType == AccountTransactionType.Creditor)
         .Sum(x => x.Amount);


        var dif = allDebt - allCredit;
        if (dif <= 0)
            return null;
        return new AddAccountDocumentDto.TransactionDto
        {

            Amount = dif,
            TransactionType = AccountTransactionType.Creditor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.Sale),
            Description = "فروش"
        };
    }
    /// <summary>
    /// Creates a creditor line on the patient credit subsidiary account for what the patient is
    /// owed when a reception is cancelled.
    /// </summary>
    private async Task<AddAccountDocumentDto.TransactionDto?> PatientReceptionCancellationPay(int? patientId, long credAmount, int? accountingObjectId, string? patientName)
    {
        if (credAmount <= 0 || accountingObjectId is null)
            return null;
        // The name check runs after the amount check, so a zero amount returns null even when both
        // the name and the id are missing.
        if (patientName is null && patientId is null)
            throw new InvalidOperationException("patient id can not be null");
        // A supplied name skips the query. If no patient matches, FirstOrDefaultAsync yields null
        // and concatenation treats it as empty, so the description simply lacks the name.
        var patientFullName = patientName ?? await context.Patients.Where(x => x.Id == patientId).Select(x => x.User.FirstName + " " + x.User.LastName).FirstOrDefaultAsync();
        var transaction = new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            Amount = credAmount,
            TransactionType = AccountTransactionType.Creditor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.PatientCredit),
            Description = "طلب بیمار " + patientFullName + " بابت ابطال پذیرش"
        };
        return transaction;
    }
    /// <summary>
    /// Creates a debit line for the supplementary insurer's share of the reception. It follows the
    /// same null and name rules as the patient lines but looks up the insurance title.
    /// </summary>
    private async Task<AddAccountDocumentDto.TransactionDto?> SupplementaryInsCreditTransaction(int? supplementInsuranceId, long supplementShareAmount, int? accountingObjectId, string? supplementInsuranceName)
    {
        if (supplementShareAmount <= 0 || accountingObjectId is null)
            return null;
        if (supplementInsuranceName is null && supplementInsuranceId is null)
            throw new InvalidOperationException("supplementInsuranceId  cannot be null");
        var insuranceName = supplementInsuranceName ?? await context.SupplementaryInsurances.Where(x => x.Id == supplementInsuranceId).Select(x => x.Title).FirstOrDefaultAsync();
        var transaction = new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            Amount = supplementShareAmount,
            TransactionType = AccountTransactionType.Debtor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.SupplementaryInsuranceTransactions),
            Description = "سهم بیمه تکمیلی  " + insuranceName + " از پذیرش"
        };
        return transaction;
    }

    /// <summary>
    /// Creates a debit line for the patient's outstanding reception debt on the patient debt
    /// subsidiary account.
    /// </summary>
    private async Task<AddAccountDocumentDto.TransactionDto?> PatientReceptionDebt(int? patientId, long debtAmount, int? accountingObjectId, string? patientName)
    {
        if (debtAmount <= 0 || accountingObjectId is null)
            return null;
        if (patientName is null && patientId is null)
            throw new InvalidOperationException("patient id can not be null");
        var patientFullName = patientName ?? await context.Patients.Where(x => x.Id == patientId).Select(x => x.User.FirstName + " " + x.User.LastName).FirstOrDefaultAsync();
        var transaction = new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            Amount = debtAmount,
            TransactionType = AccountTransactionType.Debtor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.PatientDebt),
            Description = "بدهی بیمار " + patientFullName + " بابت پذیرش"
        };
        return transaction;
    }
    /// <summary>
    /// Creates a creditor line on the patient debt account that settles the patient's debt. It has
    /// no amount check, so a zero or negative amount still produces a line; only a missing
    /// accounting object returns null.
    /// </summary>
    private async Task<AddAccountDocumentDto.TransactionDto?> PatientDebtCreditAsync(int? patientId, long amount, int? accountingObjectId, string? patientName)
    {
        if (accountingObjectId is null)
            return null;
        if (patientName is null && patientId is null)
            throw new InvalidOperationException("patientId  cannot be null");
        var patientFullName = patientName ?? (await context.Patients.Where(x => x.Id == patientId).Select(x => x.User.FirstName + " " + x.User.LastName).FirstOrDefaultAsync()!);
        var transaction = new AddAccountDocumentDto.TransactionDto
        {
            AccountingObjectId = accountingObjectId,
            Amount = amount,
            TransactionType = AccountTransactionType.Creditor,
            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.PatientDebt),
            Description = "تراکنش تسویه بدهی بیمار " + patientFullName
        };
        return transaction;
    }
}
