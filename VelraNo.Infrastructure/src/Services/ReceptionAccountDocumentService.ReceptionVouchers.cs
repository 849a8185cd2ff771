/*
 * Rebuilds the accounting vouchers of one admission. HandleAccountingObject gathers the parties
 * involved: the patient, the banks of payments not drawn from the patient account plus an optional
 * refund bank, the doctor and assistant, and the insurers. It fetches their accounting objects in
 * one lookup and builds a final receipt voucher from the admission's payments. It then deletes the
 * admission's earlier vouchers through the accounting service before adding the new receipt and,
 * when a refund bank is given, a refund voucher. Only reception.AccountDocuments is changed in
 * memory; the method itself does not save the context.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReceptionAccountDocumentService : IReceptionAccountDocumentService, IScopedDependency
    {
        #region Private Methods

        /// <summary>
        /// Rebuilds the admission's vouchers in the accounting service: payment voucher, removal of
        /// earlier vouchers, and an optional refund voucher when bankId is given. Replaces
        /// reception.AccountDocuments with the vouchers created in this call and any earlier one
        /// that failed to delete.
        /// </summary>
        private async Task HandleAccountingObject(Reception reception, int? bankId)
        {
            // The name is used only inside transaction descriptions; if no patient matches, it is
            // null and the interpolated descriptions show nothing in its place.
            var patientFullName = await context.Patients.Where(x => x.Id == reception.PatientId)
                .Select(x => $"{x.User.FirstName} {x.User.LastName}")
                .FirstOrDefaultAsync();

            // AccountingObjectIds
            var banks = reception.ReceptionPayments.Where(x => !x.PaidFromPatientAccount)
                .Select(x => x.BankId.Value).ToList();
            // The refund bank is added so that the single accounting-object lookup also returns
            // its ledger, which the refund voucher reads later; Distinct below drops it if a
            // payment already used the same bank.
            if (bankId.HasValue)
                (banks ??= []).Add(bankId.Value);

            // An explicit DoctorId on the admission wins; otherwise the first done-service user
            // with a doctor is taken, in DoneServices order, and null leaves DoctorIds empty.
            int? doctorId = reception.DoctorId ?? reception.DoneServices.SelectMany(x => x.DoneServiceUsers)
                .FirstOrDefault(x => x.DoctorId.HasValue)?.DoctorId;

            // Same fallback as the doctor, applied to the assistant.
            int? assistantId = reception.AssistantId ?? reception.DoneServices.SelectMany(x => x.DoneServiceUsers)
                .FirstOrDefault(x => x.AssistantId.HasValue)?.AssistantId;

            // One call resolves the ledgers of every party; the code below reads only PatientAcc
            // and BanksAcc from the result.
            var aoResult = await accountingService.GetAccountingObjectForAccountDocumentAsync(new AddReceptionAccountingObjectDto
            {
                AssistantIds = assistantId.HasValue ? new[] { assistantId.Value } : [],
                Banks = banks.Distinct().ToArray(),
                DoctorIds = doctorId.HasValue ? [doctorId.Value] : [],
                InsuranceIds = reception.InsuranceId.HasValue ? [reception.InsuranceId.Value] : [],
                PatientIds = [reception.PatientId],
                SupplementInsuranceIds = reception.SupplementInsuranceId.HasValue ? [reception.SupplementInsuranceId.Value] : [],
            });
            // The receipt is dated with the admission date and attributed to the admission's
            // creator, while the refund voucher below uses the current time and user.
            var paymentDoc = new AddAccountDocumentDto
            {
                Type = AccountingDocumentType.Receipt,
                Status = AccountDocumentStatus.IsFinal,
                RegisterDate = reception.ReceptionDate,
                Description = "سند پذیرش",
                CreatorId = reception.CreatorId.ToString(),
                CustomType = (int)AccountingDocumentCustomType.Reception,
            };

            // Resolved once and reused for the patient's participation credit and for the refund
            // voucher's patient debit.
            var paymentSubsidiaryActionId = await GetDefaultActionSubIdAsync(AccountingAction.PatientPayment);

            // تراکنش‌ها
            if (reception.ReceptionPayments?.Any() == true)
            {
                // Each payment becomes one debit line; for example, a 300 bank payment and a 200
                // patient-account payment give debits of 300 and 200, and with Paid at 500 the
                // participation credit below balances them.
                foreach (var item in reception.ReceptionPayments)
                {
                    // A payment drawn from the patient account debits the patient's own ledger, so
                    // the patient appears both here as debtor and in the participation line as
                    // creditor.
                    if (item.PaidFromPatientAccount)
                    {
                        paymentDoc.Transactions.Add(new()
                        {
                            AccountingObjectId = aoResult.PatientAcc.First().AccountingObjectId,
                            Amount = item.Amount,
                            TransactionType = AccountTransactionType.Debtor,
                            SubsidiaryAccountId = await GetDefaultActionSubIdAsync(AccountingAction.PatientPayment),
                            Description = $"برداشت از حساب بیمار {patientFullName} بابت پذیرش",
                        });
                    }
                    else
                    {
                        // The bank ledger is matched by the payment's BankId.
                        // If no entry matches, bankAo is null and reading its AccountingObjectId
                        // throws.
                        var bankAo = aoResult.BanksAcc.FirstOrDefault(x => x.BankId == item.BankId);
                        // IsCash chooses between the cash and electronic bank action for the
                        // subsidiary account, and Name feeds the description.
                        var bankSubsidiary =
                        await context.Banks.Where(x => x.Id == item.BankId)
                            .Select(x => new { x.Name, x.IsCash })
                            .FirstOrDefaultAsync();
                        var bankSubsidiaryActionId = await
                            GetDefaultActionSubIdAsync(bankSubsidiary.IsCash ? AccountingAction.CashBankAction : AccountingAction.ElectronicBankAction);

                        paymentDoc.Transactions.Add(new()
                        {
                            AccountingObjectId = bankAo.AccountingObjectId,
                            Amount = item.Amount,
                            TransactionType = AccountTransactionType.Debtor,
                            SubsidiaryAccountId = bankSubsidiaryActionId,
                            Description = $"تراکنش واریز به حساب {bankSubsidiary.Name} بابت پذیرش",
                        });
                    }
                }

                // Participation
                paymentDoc.Transactions.Add(new()
                {
                    AccountingObjectId = aoResult.PatientAcc.First().AccountingObjectId,
                    Amount = reception.Paid,
                    TransactionType = AccountTransactionType.Creditor,
                    SubsidiaryAccountId = paymentSubsidiaryActionId,
                    Description = $"سهم بیمار {patientFullName} بابت پذیرش",
                });
            }

            // Only vouchers added in this call are kept, and the earlier ones that failed to delete.
            // If adding the payment voucher throws, the earlier ones are already deleted and
            // AccountDocuments is left unchanged.
            var rAccountDocs = new List<ReceptionAccountDocument>();
            // Earlier vouchers are deleted one at a time. A failed delete is logged and the voucher
            // keeps its link, so the admission does not lose the voucher left in accounting and a
            // later rebuild or revoke deletes it again.
            foreach (var accDocument in reception.AccountDocuments)
            {
                // Each delete is attempted on its own, so one failure does not stop the remaining
                // deletes.
                try
                {
                    await accountingService.DeleteAccountDocumentAsync(new AccountingDeleteAccountDocumentModel.Request
                    {
                        AccountDocumentId = accDocument.AccountDocumentId,
                    });
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Error on RevokeNoneConsolidatedReceptionAsync with Request:,{@RequestData}", reception);
                    rAccountDocs.Add(accDocument);
                }
            }

            // With no payments the receipt has no lines and is not sent, so such an admission gets
            // no new receipt.
            if (paymentDoc.Transactions.Any())
            {
                // The returned id becomes the admission's link to the new receipt.
                var accDocId = await accountingService.AddAccountDocumentAsync(paymentDoc);
                rAccountDocs.Add(new ReceptionAccountDocument { AccountDocumentId = accDocId });
            }

            // Stays null unless a refund voucher is added.
            int? accountDocumentId = null;
            // برگشت وجه در صورت وجود
            if (bankId.HasValue)
            {
                // The refund reverses the participation: the patient is debited and the refund
                // bank credited, both by reception.Paid; for example, a Paid of 500 gives a 500
                // debit and a 500 credit.
                var doc = new AddAccountDocumentDto
                {
                    Type = AccountingDocumentType.Receipt,
                    Status = AccountDocumentStatus.IsFinal,
                    RegisterDate = DateTime.Now,
                    Description = "سند بازگشت وجه پذیرش",
                    CreatorId = userService.CurrentUserId().ToString(),
                    CustomType = (int)AccountingDocumentCustomType.Reception,
                };

                doc.Transactions.Add(new()
                {
                    AccountingObjectId = aoResult.PatientAcc.First().AccountingObjectId,
                    Amount = reception.Paid,
                    TransactionType = AccountTransactionType.Debtor,
                    SubsidiaryAccountId = paymentSubsidiaryActionId,
                    Description = $"بازگشت وجه به بیمار {patientFullName} بابت ابطال پذیرش",
                });

                // The refund bank's ledger, which the lookup above fetched for bankId.
                var bankAo = aoResult.BanksAcc.FirstOrDefault(x => x.BankId == bankId);
                var bankSubsidiary =
                        await context.Banks.Where(x => x.Id == bankId)
                            .Select(x => new { x.Name, x.IsCash })
                            .FirstOrDefaultAsync();
                var bankSubsidiaryActionId = await
                    GetDefaultActionSubIdAsync(bankSubsidiary.IsCash ? AccountingAction.CashBankAction : AccountingAction.ElectronicBankAction);
                doc.Transactions.Add(new()
                {
                    AccountingObjectId = bankAo.AccountingObjectId,
                    Amount = reception.Paid,
                    TransactionType = AccountTransactionType.Creditor,
                    SubsidiaryAccountId = bankSubsidiaryActionId,
                    Description = $" برداشت وجه از حساب {bankSubsidiary.Name} بابت ابطال پذیرش",
                });

                // Sent separately after the receipt, so the receipt is already stored in
                // accounting if this call throws.
                accountDocumentId = await accountingService.AddAccountDocumentAsync(doc);

                // Only a returned id is linked to the admission.
                if (accountDocumentId.HasValue)
                {
                    rAccountDocs.Add(new ReceptionAccountDocument { AccountDocumentId = accountDocumentId.Value });
                }
            }

            // Replaces the whole collection: deleted vouchers drop out, failed deletes stay first,
            // and the new receipt and refund follow in that order.
            reception.AccountDocuments = rAccountDocs;
        }

        #endregion
    }
}
