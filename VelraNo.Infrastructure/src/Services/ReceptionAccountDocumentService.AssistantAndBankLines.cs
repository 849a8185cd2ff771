/*
 * Builds single ledger lines for an accounting document: a creditor line recording what an
 * assistant is owed and a debtor line recording a bank deposit. Each method looks up its
 * subsidiary account through GetDefaultActionSubIdAsync, keyed by an accounting action, and
 * returns a TransactionDto for the caller to add to a document.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class ReceptionAccountDocumentService : IReceptionAccountDocumentService, IScopedDependency
{
	private async Task<AddAccountDocumentDto.TransactionDto?> CreateAssistantCreditTransactionAsync(long amount, int accountingObjectId, string assistantName)
	{
		// A zero or negative amount yields null, so no lookup runs and the caller gets no line.
		if (amount <= 0)
			return null;

		return new AddAccountDocumentDto.TransactionDto
		{
			AccountingObjectId = accountingObjectId,
			Amount = amount,
			TransactionType = AccountTransactionType.Creditor,
			SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.AssistantPayable),
			Description = $"طلب دستیار {assistantName} از مرکز جهت ارائه خدمات"
		};
	}

	private async Task<AddAccountDocumentDto.TransactionDto> CreateBankDebitTransactionAsync((string, bool) bank, int accountingObjectId, long amount, bool debtSettlement)
	{
		// The tuple's flag alone picks the account: true uses the debt-settlement bank action,
		// false the ordinary deposit action.
		var subsidiaryAccountId = await GetDefaultActionSubIdAsync(bank.Item2 ? AccountingAction.DebtSettlementBank : AccountingAction.BankDeposit);

		return new AddAccountDocumentDto.TransactionDto
		{
			AccountingObjectId = accountingObjectId,
			Amount = amount,
			TransactionType = AccountTransactionType.Debtor,
			SubsidiaryAccountId = subsidiaryAccountId,
			Description = debtSettlement
				? $"تراکنش واریز به حساب {bank.Item1} بابت تسویه بدهی"
				: $"تراکنش واریز به حساب {bank.Item1} بابت پذیرش"
		};
	}
}
