/*
 * Turns sales and receptions into records for an external accounting service.
 * AddSaleFactorAccountDocumentAsync looks up accounting objects for the sale's banks, insurers and
 * debtor party. It then builds debit lines for payments, discount, unpaid balance and insurance
 * shares, plus one credit line for the factor total, and posts them through
 * AddAccountDocumentAsync. CreateReceptionInvoice maps a reception, its done services and its
 * payments onto an invoice DTO; it expects the economy code that GetEconomyCode reads from the
 * center settings. The percentage helpers turn a rate into a rounded money amount, optionally
 * capped at a ceiling.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using static VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCreateTaxInvoiceModel;
using VelraNo.Domain.Entities;
using VelraNo.Shared;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace VelraNo.Infrastructure.Services
{
    public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
    {
        /// <summary>
        /// Returns whatever AddAccountDocumentAsync returns for the built document. For example,
        /// payments of 40 and 20 (Paid 60), Discount 10 and Payable 90 yield debits of 40, 20, 10
        /// and 30, followed by one credit of FactorSum. Nothing here compares the debit total with
        /// that credit.
        /// </summary>
        public async Task<int> AddSaleFactorAccountDocumentAsync(AddSaleFactorDto addSaleFactorDto, int customFactorId)
        {
            #region Gets
            // Bank and insurer ids are resolved in one call up front, so the payment and insurance
            // branches below can look up their accounting objects without querying again.
            var dto = new AddReceptionAccountingObjectDto
            {
                Banks = addSaleFactorDto.Payments.Select(x => x.BankId).ToArray(),
                InsuranceIds = addSaleFactorDto.InsuranceId.HasValue
                    ? new[] { addSaleFactorDto.InsuranceId.Value }
                    : Array.Empty<int>(),
                SupplementInsuranceIds = addSaleFactorDto.SupplementInsuranceId.HasValue
                    ? new[] { addSaleFactorDto.SupplementInsuranceId.Value }
                    : Array.Empty<int>(),
            };

            var accObjectsResult = await GetAccountingObjectForAccountDocumentAsync(dto);


            #endregion


            // Debit lines are gathered in order as each condition applies; the single credit line
            // is appended last.
            List<AddAccountDocumentDto.TransactionDto> transactions = new();

            // Payment lines are added only when Paid is positive, one debtor line per payment,
            // each carrying that payment's own Amount.
            if (addSaleFactorDto.Paid > 0)
            {
                foreach (var item in addSaleFactorDto.Payments)
                {
                    // One query per payment; if no bank row matches, the name is null and the
                    // description just leaves it blank.
                    var bankName = await _context.Banks.Where(x => x.Id == item.BankId).Select(x => x.Name)
                        .FirstOrDefaultAsync();

                    // First throws if the bank resolution returned no entry for this BankId.
                    var bankAccObject = accObjectsResult.BanksAcc.First(x => x.BankId == item.BankId);
                    // بدهکار
                    transactions.Add(new AddAccountDocumentDto.TransactionDto
                    {
                        SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(
                            action: AccountingAction.Sale_Pay),
                        Description = "تراکنش واریز به حساب " + bankName + " بابت فروش کالا",
                        Amount = item.Amount,
                        AccountingObjectId = bankAccObject.AccountingObjectId,
                        TransactionType = AccountTransactionType.Debtor
                    });



                }
            }


            // The discount is a debtor line with no accounting object, booked only to the
            // SaleDiscount subsidiary account.
            if (addSaleFactorDto.Discount > 0)
            {
                var subsidiaryAccountId3 =
                    AccountingHelper.GetDefaultActionSubId(action: AccountingAction.SaleDiscount);


                transactions.Add(new AddAccountDocumentDto.TransactionDto
                {
                    Amount = addSaleFactorDto.Discount,
                    TransactionType = AccountTransactionType.Debtor,
                    SubsidiaryAccountId = subsidiaryAccountId3,
                    Description = "تخفیفات فروش",
                });




            }
            // Whatever remains unpaid is booked as debt against one party, chosen either from an
            // explicit accounting person or from the doctor, assistant, patient or secretary ids.
            if (addSaleFactorDto.Paid < addSaleFactorDto.Payable)
            {
                int accObjectId = 0;
                string accObjectName = String.Empty;

                // An explicit accounting person takes priority, and the other party ids are then
                // ignored.
                if (addSaleFactorDto.AccountingPersonId is not null)
                {
                    var accPersonInfo = await GetAccountingPersonByIdAsync(new()
                    {
                        Id = addSaleFactorDto.AccountingPersonId.Value
                    });


                    accObjectName = accPersonInfo.FirstName + " " + accPersonInfo.LastName;

                    if (string.IsNullOrEmpty(accObjectName))
                    {
                        accObjectName = accPersonInfo.Name;
                    }

                    // A person without any accounting object stops the whole document with a
                    // BadRequestException; otherwise the first object in the list is used.
                    if (!accPersonInfo.AccountingObjects.Any())
                    {
                        throw new BadRequestException($"حساب تفضیل {accObjectName} ساخته نشده است");
                    }

                    accObjectId = accPersonInfo.AccountingObjects[0].Id;
                }
                else
                {

                    // The dto variable is reused here to resolve the party ids. The bank and
                    // insurer results were already captured in accObjectsResult.
                    dto = new AddReceptionAccountingObjectDto
                    {
                        DoctorIds = addSaleFactorDto.DoctorId.HasValue ? new[] { addSaleFactorDto.DoctorId.Value } : Array.Empty<int>(),
                        AssistantIds = addSaleFactorDto.AssistantId.HasValue ? new[] { addSaleFactorDto.AssistantId.Value } : Array.Empty<int>(),
                        SecretaryIds = addSaleFactorDto.SecretaryId.HasValue ? new[] { addSaleFactorDto.SecretaryId.Value } : null,
                        PatientIds = addSaleFactorDto.PatientId.HasValue ? new[] { addSaleFactorDto.PatientId.Value } : Array.Empty<int>(),
                    };
                    var accObjects = await GetAccountingObjectForAccountDocumentAsync(dto);

                    // These checks run in sequence and each one overwrites the previous one. The
                    // last match wins, in the order secretary, patient, assistant, doctor. If none
                    // matches, accObjectId stays 0 and the name stays empty.
                    if (accObjects.DoctorAcc?.Any() == true)
                    {
                        accObjectId = accObjects.DoctorAcc.First().AccountingObjectId;
                        // FirstOrDefaultAsync gives null when no doctor row matches, leaving the
                        // name blank in the description.
                        accObjectName = await _context.Doctors
                            .Where(x => x.Id == addSaleFactorDto.DoctorId)
                            .Select(x => x.User.FirstName + " " + x.User.LastName)
                            .FirstOrDefaultAsync();
                    }

                    if (accObjects.AssistantAcc?.Any() == true)
                    {

                        accObjectId = accObjects.AssistantAcc.First().AccountingObjectId;
                        accObjectName = await _context.Users
                            .Where(x => x.Id == addSaleFactorDto.AssistantId)
                            .Select(x => x.FirstName + " " + x.LastName)
                            .FirstOrDefaultAsync();

                    }


                    // Like the others, this branch needs a patient entry, so a sale to a doctor,
                    // assistant or secretary alone keeps its debtor.
                    if (accObjects.PatientAcc?.Any() == true)
                    {
                        accObjectId = accObjects.PatientAcc.First().AccountingObjectId;
                        accObjectName = await _context.Patients
                            .Where(x => x.Id == addSaleFactorDto.PatientId)
                            .Select(x => x.User.FirstName + " " + x.User.LastName)
                            .FirstOrDefaultAsync();
                    }


                    if (accObjects.SecretaryAcc?.Any() == true)
                    {
                        accObjectId = accObjects.SecretaryAcc.First().AccountingObjectId;
                        accObjectName = await _context.Users
                            .Where(x => x.Id == addSaleFactorDto.SecretaryId)
                            .Select(x => x.FirstName + " " + x.LastName)
                            .FirstOrDefaultAsync();

                    }
                }


                // Example: Payable 90 and Paid 60 give a debt line of 30. The cast makes the
                // subtraction run in decimal.
                var payable = (decimal)addSaleFactorDto.Payable - addSaleFactorDto.Paid;
                transactions.Add(new AddAccountDocumentDto.TransactionDto
                {
                    SubsidiaryAccountId = AccountingHelper.GetDefaultActionSubId(
                        action: AccountingAction.Wage_Purchase),
                    Description = "تراکنش بدهی " + accObjectName + " بابت خرید کالا",
                    Amount = payable,
                    AccountingObjectId = accObjectId,
                    TransactionType = AccountTransactionType.Debtor
                });



            }
            // Requires both a positive share and an insurance id. InsuranceAcc has an entry only
            // because that id was included in the first lookup, and First throws if it is absent.
            if (addSaleFactorDto.InsuranceShareAmount > 0)
            {
                if (addSaleFactorDto.InsuranceId.HasValue)
                {
                    var insuranceName = await _context.Insurances.Where(x => x.Id == addSaleFactorDto.InsuranceId)
                        .Select(x => x.Name).FirstOrDefaultAsync();

                    var bankSubsiAccountId = AccountingHelper.GetDefaultActionSubId(
                        action: AccountingAction.Sale_Insurance_Share);

                    transactions.Add(new AddAccountDocumentDto.TransactionDto
                    {
                        AccountingObjectId =
                            accObjectsResult.InsuranceAcc.First().AccountingObjectId,
                        Amount = addSaleFactorDto.InsuranceShareAmount,
                        TransactionType = AccountTransactionType.Debtor,
                        SubsidiaryAccountId = bankSubsiAccountId,
                        Description = $"سهم بیمه {insuranceName} از فروش کالا"
                    });

                }


            }
            // Uses the same Sale_Insurance_Share subsidiary account as the primary insurer, so the
            // two lines differ only in accounting object, amount and description.
            if (addSaleFactorDto.SupplementInsuranceShareAmount > 0)
            {
                if (addSaleFactorDto.SupplementInsuranceId.HasValue)
                {
                    var SupplementInsuranceName =
                        await _context.SupplementaryInsurances.Where(x =>
                                x.Id ==
                                addSaleFactorDto.SupplementInsuranceId)
                            .Select(x => x.Title).FirstOrDefaultAsync();

                    var bankSubsiAccountId = AccountingHelper.GetDefaultActionSubId(
                        action: AccountingAction.Sale_Insurance_Share);
                    transactions.Add(new AddAccountDocumentDto.TransactionDto
                    {
                        AccountingObjectId =
                            accObjectsResult.SupplementInsuranceAcc.First().AccountingObjectId,
                        Amount = addSaleFactorDto.SupplementInsuranceShareAmount,
                        TransactionType = AccountTransactionType.Debtor,
                        SubsidiaryAccountId = bankSubsiAccountId,
                        Description = $"سهم بیمه تکمیلی  {SupplementInsuranceName} از فروش کالا"
                    });

                }


            }

            // All debit lines are balanced by a single creditor line for FactorSum under the
            // Sale_Acceptance account, with no accounting object.
            var subsidiaryAccountId1 =
                AccountingHelper.GetDefaultActionSubId(action: AccountingAction.Sale_Acceptance);

            transactions.Add(new AddAccountDocumentDto.TransactionDto
            {
                SubsidiaryAccountId = subsidiaryAccountId1,
                Amount = addSaleFactorDto.FactorSum,
                Description = "فروش",
                TransactionType = AccountTransactionType.Creditor,
            });


            // The document is saved as permanent and final straight away. CreatorId comes from the
            // current HttpContext user, so this has to run inside a request. RegisterDate uses
            // local server time.
            var dtoInfo = new AddAccountDocumentDto
            {
                Transactions = transactions,
                Type = AccountingDocumentType.PermanentDocument,
                CreatorId = _contextAccessor.HttpContext.User.Identity.GetUserId().ToString(),
                CustomType = (int)AccountingDocumentCustomType.Sale,
                RegisterDate = DateTime.Now,
                Status = AccountDocumentStatus.IsFinal,
                Description = $"سند فاکتور فروش  به شماره {customFactorId}",
            };

            return await AddAccountDocumentAsync(dtoInfo);


        }
        /// <summary>
        /// Throws a BadRequestException when the center's economy code is null, empty or
        /// whitespace; otherwise returns it unchanged.
        /// </summary>
        private async Task<string> GetEconomyCode()
        {
            var centersetting = await _centerSettingService.GetCenterSettingAsync();

            if (string.IsNullOrWhiteSpace(centersetting.Accounting.EconomyCode))
            {
                throw new BadRequestException("کد اقتصادی مرکز تنظیم نشده است");
            }

            return centersetting.Accounting.EconomyCode;
        }
        private InvoiceDto CreateReceptionInvoice(Reception reception, string economyCode)
        {



            // Every body line gets a quantity of 1, whatever the service.
            var quan = 1;
            // The header totals come straight from the reception: tprdis is the cost before
            // discounts, and tvam and todam are fixed at zero.
            var invoice = new InvoiceDto()
            {

                Header = new InvoiceHeaderDto
                {
                    indatim = new DateTimeOffset(reception.ReceptionDate).ToUnixTimeMilliseconds(),//زمان ویزیت 

                    inty = 1,//تپیس برای فاکتور فروش همیشه 1می باشد
                    inp = 1,//الگوی موضوع فاکتور برای فاکتور فروش همیشه 1 می باشد
                    ins = 1,//وضعیت فاکتور همیشه 1 می باشد 
                    tins = economyCode,//اجباری شماره اقتصادی مرکز از تنظیمات 
    
                    tprdis = reception.ServicesCost,//جمع مبلغ فاکتور قبل از تخفیف 
                    tadis = reception.ServicesCost - reception.CouponDiscount - reception.ServiceDiscount -
                            reception.DoctorDiscount -reception.CenterDiscount,
                    tvam = 0,//جمع کل مالیات و عوارض برزش افزوده 
                    todam = 0,//جمع کل سایر مالیات و عوارض 
                    tbill = reception.PayAble,//مبلغ قابل پرداخت 

                },
                Body = new List<InvoiceBodyDto>(),
                Payments = new List<PaymentDto>(),
            };

            // Null collections are skipped, which leaves Body or Payments as empty lists rather
            // than null.
            if (reception.DoneServices != null)
            {
                foreach (var item in reception.DoneServices)
                {

                    // Each done service becomes one line. dis sums three discount fields, and adis
                    // subtracts that sum from the item's ServiceCost; for example, 500 with
                    // discounts 20, 30 and 0 gives dis 50 and adis 450.
                    var invoiceBodyItem = new InvoiceBodyDto
                    {
                        sstid = item.CenterServiceDetailId.ToString(),
                        sstt = item.CenterServiceDetail?.ServiceDetail.Title,
                        am = quan,
                        fee = item.UnitCost,
                        prdis = item.CenterServiceDetail.ServiceCost,
                        dis = item.Discount + item.CenterDiscount + item.ServiceDiscount,//تخفیفات
                        adis = item.ServiceCost - (item.Discount + item.CenterDiscount + item.ServiceDiscount),
                        vra = 0,
                        vam = 0,

                    };
                    invoice.Body.Add(invoiceBodyItem);

                }
            }

            if (reception.ReceptionPayments != null)
            {
                foreach (var item in reception.ReceptionPayments)
                {
                    // iinn, acn and trmn are fixed at "1". pid is the patient's national code, or
                    // null if the patient or its user is not loaded. pdt is the pay date in Unix
                    // milliseconds.
                    var payment = new PaymentDto
                    {
                        iinn = "1",
                        acn = "1",
                        trmn = "1",
                        trn = item.TrackingCode,
                        pcn = item.CardNumber,
                        pid = reception.Patient?.User?.NationalCode,
                        vatpid = null,
                        vatbid = null,
                        pdt = new DateTimeOffset(item.PayDate).ToUnixTimeMilliseconds(),
                        pmt = 1,
                        pv = item.Amount
                    };

                    invoice.Payments.Add(payment);
                }
            }

            return invoice;
        }
        /// <summary>
        /// Computes in decimal before rounding. For example, price 250000 at 9 percent gives 22500,
        /// which is then passed to ToRoundMoney.
        /// </summary>
        internal static long CalculateValueFromPercent(long price, decimal percentage)
        {
            var value = percentage * price / 100;
            return value.ToRoundMoney();
        }

        /// <summary>
        /// Caps the rounded value. For example, 22500 with a ceiling of 20000 returns 20000, while
        /// a value at or below the ceiling is returned as is.
        /// </summary>
        internal static long CalculateValueFromPercent(long price, decimal percentage, long paymentCeiling)
        {
            var result = CalculateValueFromPercent(price, percentage);

            return result > paymentCeiling ? paymentCeiling : result;
        }


        #region private members

        /// <summary>
        /// A single-slot SemaphoreSlim lets only one holder in at a time. Because it is static,
        /// that one slot is shared by every instance of this service across all scopes.
        /// </summary>
        private static readonly SemaphoreSlim AddAccObjectLockerGuard = new(1, 1);

        #endregion

    }
}
