/*
 * Builds the list of debit and credit transaction lines for one reception. If the branch's account
 * setting leads to a center setting with a subsidiary account, it credits the resolved subsidiary
 * code with the insurance amount and, for service-provision receptions with a positive price
 * difference, adds one credit per definition item of each done service. It then always debits a
 * fixed accounting code for the payer by the insurance amount. Last, it walks the reception's
 * payments and adds a debit for each, plus check or per-item credits, using two maps built
 * beforehand from the payment methods and the done services.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services;

public partial class ReceptionAccountDocumentService : IReceptionAccountDocumentService, IScopedDependency
{
    /// <summary>
    /// Lines come out in a fixed order: settlement credits, the payer debit, then the lines for
    /// each payment in order. Every line points at the reception unless its Id is Guid.Empty, in
    /// which case Reception is null.
    /// </summary>
    public async Task<List<AddAccountDocumentDto.TransactionDto>> GenerateDetails(Reception reception)
    {
        var result = new List<AddAccountDocumentDto.TransactionDto>();


        // This label goes into most descriptions below; ExitFromGoodsHall swaps it for the other
        // text.
        var combineItems = "گونی بندی";
        if (reception.ExitFromGoodsHall)
            combineItems = "حد پرداخت";



        // A missing account setting, center setting or subsidiary account id skips the settlement
        // lines without any error; the payer debit and payment lines further down are still added.
        var accountSetting = await accountSettingService.GetAccountEditReception(reception.BranchId);
        if (accountSetting is { CenterSettingId: not null })
        {
            var centerSetting = await centerSettingService.GetById(accountSetting.CenterSettingId.Value);
            if (centerSetting != null)
            {
                if (centerSetting.SubsidiaryAccountId != null)
                {
                    // The center passed is the setting's recipient and payer center when set,
                    // otherwise the reception's own CenterId.
                    var subsidiaryAccountingCode = await subsidiaryAccount.GetSubsidiaryAccountCode(
                        centerSetting.SubsidiaryAccountId.Value,
                        centerSetting.SubsidiaryAccountRecipientAndPayerCenterId != null
                            ? centerSetting.SubsidiaryAccountRecipientAndPayerCenterId.Value
                            : reception.CenterId);


                    // When no code resolves, the insurance credit is skipped.
                    if (subsidiaryAccountingCode != null)
                    {
                        var newTransaction = new AddAccountDocumentDto.TransactionDto
                        {
                            Description =
                                $"تسویه حساب با {(await branchService.GetById(reception.CenterId))?.Name} بابت{combineItems} پذیرش شماره {reception.ReceptionNumber}",
                            Credit = reception.AmountInsurance,
                            Debit = 0,
                            AccountingCode = subsidiaryAccountingCode,
                            AccountingObjectCode = string.Empty,
                            Reception = reception.Id == Guid.Empty ? null : reception
                        };
                        result.Add(newTransaction);
                    }


                    // This block sits outside the null check on subsidiaryAccountingCode, so it
                    // depends only on the subsidiary account id being set and on these two
                    // reception fields.
                    if (reception is { PriceDifferenceReceivedFromService: > 0, ReceptionType: ReceptionType.ServiceProvision })
                    {


                        var doneServices =
                            context.Set<DoneService>()
                                .Where(q => q.ReceptionId == reception.Id).ToList();



                        foreach (var doneService in doneServices)
                        {

                            // DefinitionItemsId holds comma-separated integers: "3, 7" gives [3,
                            // 7] and null gives an empty list. A non-numeric entry makes int.Parse
                            // throw.
                            var defintionItems = doneService.DefinitionItemsId != null
                                ? doneService.DefinitionItemsId.Split(',').Select(q => int.Parse(q.Trim())).ToList()
                                : [];


                            // The Definition row is only checked for existence. Each found item
                            // adds a credit of the whole FinalCopayment, so FinalCopayment 500
                            // with items [3, 7] both found gives two lines of 500.
                            foreach (var definitionItem in defintionItems)
                            {

                                var definition =
                                    context.Set<Domain.Entities.Definition>().FirstOrDefault(q =>
                                        q.Id == definitionItem);

                                if (definition != null)
                                {

                                    // Unsubscribed receptions use the alternate provider object
                                    // code from the same center setting.
                                    var accountingObjectCode = centerSetting.AccountingSersiveProviderCode;
                                    if (reception.IsNotSubscribed)
                                        accountingObjectCode = centerSetting.AccountingSersiveProviderIsNotSubscribedCode;

                                    var newTransaction = new AddAccountDocumentDto.TransactionDto
                                    {
                                        Description = $"تسویه با سازمان {(await branchService.GetById(reception.BranchId))?.Name} بابت اختلاف  {(await definitionService.FindById(doneService.PriceListId))?.Description}",
                                        Credit = doneService.FinalCopayment,
                                        Debit = 0,
                                        AccountingCode =
                                            subsidiaryAccountingCode,
                                        AccountingObjectCode = accountingObjectCode,
                                        Reception = reception.Id == Guid.Empty ? null : reception
                                    };
                                    result.Add(newTransaction);

                                }

                            }
                        }

                    }

                }


            }



        }





        // The payer debit is added even when no accounting object is found; its name and Code are
        // then null.
        var accountingObject = await accountingObjectService.FindById(reception.PayerId);

        AddAccountDocumentDto.TransactionDto transaction = new()
        {
            Description = $"بدهکار شدن {accountingObject?.Name} در پرداخت به عنوان{combineItems} پذیرش شماره {reception.ReceptionNumber} بیمه",
            Debit = reception.AmountInsurance,
            Credit = 0,
            AccountingCode = "2-30-1-7",
            AccountingObjectCode = accountingObject?.Code,
            Reception = reception.Id == Guid.Empty ? null : reception
        };

        result.Add(transaction);

        // Maps a payment method id to "code,flag" text, with one query per payment; a repeated
        // method is simply written again. With no matching row, the default tuple gives a null
        // code and false.
        var dic = new Dictionary<int, string>();

        foreach (var receptionPayment in reception.Payments)
        {
            {
                var (bankCode, check) = await context.Load<Domain.Entities.Definition>().Where(q => q.Id == receptionPayment.PaymentMethod)
                    .Select(q => new ValueTuple<string, bool>(q.Code, q.CheckVisibility))
                    .FirstOrDefaultAsync();
                // The bool becomes "True" or "False" through concatenation and is split apart
                // again in the payment loop.
                dic[receptionPayment.PaymentMethod] = bankCode + "," + check;
            }
        }




        // Sums, per definition item id, the amounts of this reception's done services.
        var dic2 = new Dictionary<int, long>();
        foreach (var doneService in context.Load<DoneService>().Where(q => q.ReceptionId == reception.Id)
                     .ToList())
        {
            var itemId = doneService.DefinitionItemsId != null
                ? doneService.DefinitionItemsId.Split(',').Select(q => int.Parse(q.Trim())).ToList()
                : [];




            foreach (var item in itemId)
            {
                // Example: SetFee 1000, Copayment 200 and items [4, 4] give 800 twice, so the
                // entry for 4 is 1600. For center 1293 with a health insurance service id,
                // DoctorsFee replaces the difference.
                var price = doneService.SetFee - doneService.Copayment;

                if (reception is { CenterId: 1293, HealthInsuranceServiceId: not null }) price = doneService.DoctorsFee;



                // Amounts are summed when the same item id appears in two services or twice in
                // one list.
                dic2[item] = dic2.GetValueOrDefault(item) + price;
            }
        }




        foreach (var receptionPayment in reception.Payments)
        {
            // Part [1] is the flag text; a code that itself contains a comma would shift the
            // parts.
            var result2 = dic[receptionPayment.PaymentMethod].Split(',');
            var bankCode = result2[0];
            var isCheck = result2[1];



            {
                transaction = new AddAccountDocumentDto.TransactionDto
                {
                    Description = $"درآمد حاصل بابت{combineItems} پذیرش شماره {reception.ReceptionNumber} ",
                    AccountingObjectCode = string.Empty,
                    Reception = reception.Id == Guid.Empty ? null : reception,
                    Credit = 0,

                };


                // In this case the debit account comes from the reception-level PaymentMethod,
                // parsed as an int, not from the payment itself. The object code comes from the
                // payment's AccountantCode.
                if (reception is { CenterId: 1293, HealthInsuranceServiceId: not null } && reception.PaymentMethod != null)
                {
                    transaction.AccountingCode = await context.Load<Domain.Entities.Definition>()
                        .Where(q => q.Id == int.Parse(reception.PaymentMethod))
                        .Select(q => q.Code).FirstOrDefaultAsync();
                    transaction.Debit = receptionPayment.TotalAmount;
                    transaction.AccountingObjectCode = receptionPayment.AccountantCode;
                    result.Add(transaction);

                    // These item credits are written inside the per-payment loop; the map is
                    // cleared afterwards so each item is credited only once.
                    foreach (var item in dic2.Keys)
                    {
                        // Each item's Definition Code becomes the credit account, and the center
                        // id as text becomes the object code; a missing row gives a null code.
                        var code = await context.Load<Domain.Entities.Definition>()
                            .Where(q => q.Id == item)
                            .Select(q => q.Code).FirstOrDefaultAsync();

                        var transactionForHealthCenter = new AddAccountDocumentDto.TransactionDto
                        {
                            Description = $"درآمد حاصل بابت خدمات دندانپزشکی پذیرش شماره {reception.ReceptionNumber} ",
                            AccountingObjectCode = reception.CenterId.ToString(),
                            Reception = reception.Id == Guid.Empty ? null : reception,
                            AccountingCode = code,
                            Debit = 0,
                            Credit = dic2[item]
                        };

                        result.Add(transactionForHealthCenter);
                    }

                    dic2.Clear();
                    // This skips the general debit and the check credit for this payment. Because
                    // the map was cleared, later payments in this branch add only their debit.
                    continue;
                }


               // Looking up by the payment's own AccountingCode returns that same code when a
               // Definition row carries it, and null otherwise.
               transaction.AccountingCode  = await context.Load<Domain.Entities.Definition>()
                    .Where(q => q.Code == receptionPayment.AccountingCode)
                    .Select(q => q.Code)
                    .FirstOrDefaultAsync();

                transaction.Debit = receptionPayment.TotalAmount;
                result.Add(transaction);




                // A check credit needs the flag text to equal this literal, a positive amount and
                // an account outside blockedAccountChecks. It credits the same code the debit
                // above used, by the same amount, and its object code is the patient's national
                // code.
                if (isCheck == "dvxw8j" && receptionPayment.TotalAmount > 0)
                {

                    if (!blockedAccountChecks.Contains(receptionPayment.AccountingCode))
                    {

                        var transaction1 = new AddAccountDocumentDto.TransactionDto
                        {
                            Description =
                                $"کاهش بابت بازپرداخت چک ({(await definitionService.FindById(receptionPayment.PaymentMethod))?.Description})  پذیرش شماره {reception.ReceptionNumber}",
                            AccountingObjectCode = reception.Patient?.NationalCode,
                            Reception = reception.Id == Guid.Empty ? null : reception,
                            AccountingCode = await context.Load<Domain.Entities.Definition>()
                                .Where(q => q.Code == receptionPayment.AccountingCode)
                                .Select(q => q.Code)
                                .FirstOrDefaultAsync(),
                            Debit = 0,
                            Credit = receptionPayment.TotalAmount

                        };


                        result.Add(transaction1);
                    }

                }
            }
      



        }

        // The caller receives the lines in the order they were added; nothing here checks that
        // debits and credits balance.
        return result;
    }
}
