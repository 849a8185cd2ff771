/*
 * Builds double-entry accounting documents for warehouse events (releases, transfers, purchase
 * receipts, sale and pharmacy invoices) and sends each one to the accounting service, which
 * returns the new document's id. Every builder fills an AddAccountDocumentDto header from the
 * current HTTP user and a list of debtor and creditor TransactionDto lines whose sub-accounts come
 * from AccountingHelper defaults. Release and transfer amounts come from
 * CalcMaterialCostForWareHouseReleaseAsync, which prices materials from a given unit price or from
 * the center's purchase history. The Auto* methods read per-center settings flags so callers can
 * decide whether to create these documents at all.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.WareHouse;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using VelraNo.Application.DTOs.Requests.Pharmacy;
using VelraNo.Domain.Entities.MaterialBuy;
using static VelraNo.Application.DTOs.Requests.Accounting.AddAccountDocumentDto;

namespace VelraNo.Infrastructure.Services
{
    /// <summary>
    /// Scoped service, so the DbContext, HTTP accessor and center lookup it holds belong to a
    /// single request; every builder reads the creator id from that request's user.
    /// </summary>
    public class WareHouseAccountDocumentService : IWareHouseAccountDocumentService, IScopedDependency
    {
        /// <summary>
        /// Used only for reads: material purchase prices, bank, insurance and person names, and
        /// center settings; documents themselves are saved through the accounting service.
        /// </summary>
        private readonly ApplicationDbContext _context;
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Resolves accounting persons and accounting objects for banks, insurers and people, and
        /// stores the finished document.
        /// </summary>
        private readonly IAlbenorAccountingService _albenorAccountingService;
        /// <summary>
        /// Supplies the current center's office and clinic ids, used to filter settings and
        /// purchase history.
        /// </summary>
        private readonly ICenterService _centerService;

        public WareHouseAccountDocumentService(ApplicationDbContext context, IHttpContextAccessor contextAccessor, IAlbenorAccountingService albenorAccountingService, ICenterService centerService)
        {
            _context = context;
            _httpContextAccessor = contextAccessor;
            _albenorAccountingService = albenorAccountingService;
            _centerService = centerService;
        }

        /// <summary>
        /// Records a warehouse release as one document with two equal lines: a debit to the default
        /// WareHouseOutCome sub-account and a credit to the default WareHouse sub-account, both for
        /// the computed material cost. Returns the id produced by the accounting service.
        /// </summary>
        public async Task<int> AddWareHouseReleaseAccountDocumentAsync(AddWareHouseReleaseDto request, int wareHouseReleaseId)
        {
            // RegisterDate is the current time, not a date from the request, and the header
            // description carries no release number, unlike the rotation variant.
            var accountDocument = new AddAccountDocumentDto
            {
                Type = AccountingDocumentType.Daily,
                CreatorId = _httpContextAccessor.HttpContext.User.Identity.GetUserId().ToString(),
                CustomType = (int)AccountingDocumentCustomType.OutComeWareHouse,
                RegisterDate = DateTime.Now,
                Status = AccountDocumentStatus.Confirmed,
                Description = $"سند خروج از انبار "
            };

            // Prices every material in the request; for items without a UnitPrice the averaged
            // price is also written back onto the request's items. Throws BadRequestException if
            // any item cannot be priced, so no document is created.
            var cost = await CalcMaterialCostForWareHouseReleaseAsync(request.Materials);

            // Both lines carry the same amount, so the document balances by construction. For
            // example, a cost of 120000 gives a 120000 debit and a 120000 credit.
            var transactions = new List<TransactionDto>
            {
                new()
                {
                    SubsidiaryAccountId =
                        AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseOutCome),
                    Description = $"بابت خروج از انبار شماره {wareHouseReleaseId}",
                    Amount = cost,
                    TransactionType = AccountTransactionType.Debtor
                },
                new()
                {
                    SubsidiaryAccountId =
                        AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouse),
                    Description = $"بابت خروج از انبار شماره {wareHouseReleaseId}",
                    Amount = cost,
                    TransactionType = AccountTransactionType.Creditor
                }
            };


            // مرتب سازی بر اساس پایه بستانکاری-بدهکاری
            accountDocument.Transactions = transactions
                .OrderByDescending(x => x.TransactionType)
                .ToList();

            // The accounting service persists the document; its returned int is passed straight
            // back to the caller.
            var result = await _albenorAccountingService.AddAccountDocumentAsync(accountDocument);

            return result;
        }

        /// <summary>
        /// Same flow as the plain release, but it posts against the rotation pair: debit
        /// WareHouseOutComeTurn and credit WareHouseTurn. The header description here includes the
        /// release id.
        /// </summary>
        public async Task<int> AddWareHouseReleaseAccountDocumentForWarehouseRotationAsync(AddWareHouseReleaseDto request, int wareHouseReleaseId)
        {
            var accountDocument = new AddAccountDocumentDto
            {
                Type = AccountingDocumentType.Daily,
                CreatorId = _httpContextAccessor.HttpContext.User.Identity.GetUserId().ToString(),
                CustomType = (int)AccountingDocumentCustomType.OutComeWareHouse,
                RegisterDate = DateTime.Now,
                Status = AccountDocumentStatus.Confirmed,
                Description = $"سند خروج از انبار شماره {wareHouseReleaseId} "
            };

            // Same pricing call as the plain release, with the same write-back of averaged unit
            // prices and the same failure behavior.
            var cost = await CalcMaterialCostForWareHouseReleaseAsync(request.Materials);

            var transactions = new List<TransactionDto>
            {
                new()
                {
                    // These two sub-accounts are the same pair used by the rotation purchase
                    // document, with debit and credit reversed there.
                    SubsidiaryAccountId =
                        AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseOutComeTurn),
                    Description = $"بابت خروج از انبار شماره {wareHouseReleaseId}",
                    Amount = cost,
                    TransactionType = AccountTransactionType.Debtor
                },
                new()
                {
                    SubsidiaryAccountId =
                        AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseTurn),
                    Description = $"بابت خروج از انبار شماره {wareHouseReleaseId}",
                    Amount = cost,
                    TransactionType = AccountTransactionType.Creditor
                }
            };


            // مرتب سازی بر اساس پایه بستانکاری-بدهکاری
            accountDocument.Transactions = transactions
                .OrderByDescending(x => x.TransactionType)
                .ToList();

            var result = await _albenorAccountingService.AddAccountDocumentAsync(accountDocument);

            return result;
        }

        /// <summary>
        /// Records an inter-warehouse transfer with the same debit/credit pair as a plain release
        /// (WareHouseOutCome against WareHouse); only the descriptions differ. Cost is summed item
        /// by item from the transfer's materials.
        /// </summary>
        public async Task<int> AddWareHouseTransferAccountDocumentAsync(AddWarehouseTransferDto request, int wareHouseTransferId)
        {
            var accountDocument = new AddAccountDocumentDto
            {
                Type = AccountingDocumentType.Daily,
                CreatorId = _httpContextAccessor.HttpContext.User.Identity.GetUserId().ToString(),
                CustomType = (int)AccountingDocumentCustomType.OutComeWareHouse,
                RegisterDate = DateTime.Now,
                Status = AccountDocumentStatus.Confirmed,
                Description = $"سند انتقال بین انبار "
            };

            // Running total kept as long, matching the long returned by the cost calculator.
            long cost = 0;
            // Each transfer item is priced on its own by wrapping it in a one-element release
            // list; an exception on any item stops the loop and no document is sent.
            foreach (var warehouseRelease in request.Materials)
            {


                // Only Count and MaterialId are copied, so UnitPrice is always null here and every
                // item is priced from the center's average purchase price. For example, counts 3
                // and 5 with averages 100 and 200 give 300 + 1000 = 1300. The averaged price is
                // written onto the temporary item, not onto request.Materials.
                cost+= await CalcMaterialCostForWareHouseReleaseAsync(new List<WareHouseReleaseItemDto>
                    {
                        new()
                        {
                            Count = warehouseRelease.Count,
                            MaterialId = warehouseRelease.MaterialId,
                        }
                    }
                );
            }

            // Both lines use the summed cost, so debit equals credit.
            var transactions = new List<TransactionDto>
            {
                new()
                {
                    SubsidiaryAccountId =
                        AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseOutCome),
                    Description = $"بابت انتقال بین انبار شماره {wareHouseTransferId}",
                    Amount = cost,
                    TransactionType = AccountTransactionType.Debtor
                },
                new()
                {
                    SubsidiaryAccountId =
                        AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouse),
                    Description = $"بابت انتقال بین انبار شماره {wareHouseTransferId}",
                    Amount = cost,
                    TransactionType = AccountTransactionType.Creditor
                }
            };

            // مرتب سازی بر اساس پایه بستانکاری-بدهکاری
            accountDocument.Transactions = transactions
                .OrderByDescending(x => x.TransactionType)
                .ToList();

            var result = await _albenorAccountingService.AddAccountDocumentAsync(accountDocument);

            return result;
        }

        /// <summary>
        /// Builds the goods-receipt document for a purchase invoice. Credits go to the supplier for
        /// any unpaid balance, to each bank payment and to the purchase discount; a single debit of
        /// FactorSum goes to the Buy sub-account. The code does not check that debits equal
        /// credits, because the amounts come straight from the DTO.
        /// </summary>
        public async Task<int> AddPurchaseFactorAccountDocumentAsync(AddPurchaseFactorDto addPurchaseFactorDto, int customFactorId)
        {
            // The null-conditional check also covers a null DTO, so the Value reads below are safe
            // once this passes.
            if (addPurchaseFactorDto?.AccountingPersonId == null)
            {
                throw new BadRequestException("اطلاعات خریدار جهت ثبت سند حسابداری یافت نشد");
            }


            // RegisterDate uses the invoice's PurchaseDate rather than the current time, unlike
            // the release and sale documents.
            var accountDocument = new AddAccountDocumentDto
            {
                Type = AccountingDocumentType.Daily,
                CreatorId = _httpContextAccessor.HttpContext.User.Identity.GetUserId().ToString(),
                CustomType = (int)AccountingDocumentCustomType.OutComeWareHouse,
                RegisterDate = addPurchaseFactorDto.PurchaseDate,
                Status = AccountDocumentStatus.Confirmed,
                Description = $" سند رسید انبار به شماره {customFactorId}"
            };

            var transactions = new List<TransactionDto>();
            // Looks up the supplier's accounting person so the unpaid-balance line can be tied to
            // that person's first accounting object.
            var accountingPerson = await _albenorAccountingService.GetAccountingPersonByIdAsync(
                new Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountingPersonById.Request()
                    { Id = addPurchaseFactorDto.AccountingPersonId.Value });
            var accObjectName = accountingPerson.FirstName + " " + accountingPerson.LastName;

            if (string.IsNullOrEmpty(accObjectName))
            {
                accObjectName = accountingPerson.Name;
            }

            // The person must already have at least one accounting object; otherwise a
            // BadRequestException naming the person stops the document.
            if (!accountingPerson.AccountingObjects.Any())
            {
                throw new BadRequestException("حساب تفضیل " + accObjectName + " ساخته نشده است");
            }


           
            // A balance is credited only when less was paid than is payable. For example, Payable
            // 1000 and PaymentSum 600 produce a 400 credit to the CashBuy sub-account on the
            // supplier's accounting object; if PaymentSum is equal or larger, no such line is
            // added.
            if (addPurchaseFactorDto.PaymentSum < addPurchaseFactorDto.Payable)
            {
                decimal gerdAndNaghsDyf =
                    addPurchaseFactorDto.Payable - addPurchaseFactorDto.PaymentSum;
                
                transactions.Add(new TransactionDto()
                {
                    SubsidiaryAccountId =
                        AccountingHelper.GetDefaultActionSubId(AccountingAction.CashBuy),
                    Description = "تراکنش طلب " + accObjectName + " بابت فروش کالا به مرکز",
                    Amount = gerdAndNaghsDyf,
                    TransactionType = AccountTransactionType.Creditor,
                    AccountingObjectId = accountingPerson.AccountingObjects.First().Id
                });
            }

            // Bank lines are built only when something was paid; the accounting objects for every
            // payment's bank are fetched in one call beforehand.
            if (addPurchaseFactorDto.PaymentSum > decimal.Zero)
            {
                var accObjectsResult =
                    await _albenorAccountingService.GetAccountingObjectForAccountDocumentAsync(
                        new AddReceptionAccountingObjectDto()
                        {
                            Banks = addPurchaseFactorDto.Payments.Select(x => x.BankId).ToArray()
                        });

                // Each payment becomes its own credit line, so two payments from the same bank
                // give two lines.
                foreach (var item in addPurchaseFactorDto.Payments)
                {
                    // One database query per payment for the bank's display name; a missing bank
                    // gives an empty name in the description.
                    var bankname = await _context.Banks.Where(x => x.Id == item.BankId).Select(x => x.Name)
                        .FirstOrDefaultAsync();
                    // First throws if the accounting service returned no object for this payment's
                    // bank, which aborts the document.
                    var bankAccObj = accObjectsResult.BanksAcc.First(x => x.BankId == item.BankId);

                    transactions.Add(new TransactionDto
                    {
                        SubsidiaryAccountId =
                            AccountingHelper.GetDefaultActionSubId(AccountingAction.BankWithdraw),
                        Description = "تراکنش برداشت از حساب " + bankname + " بابت خرید کالا",
                        Amount = item.Amount,
                        AccountingObjectId = bankAccObj.AccountingObjectId,
                        TransactionType = AccountTransactionType.Creditor
                    });
                }
            }

            // A purchase discount is credited to BuyDiscount with no accounting object; a zero or
            // negative discount adds nothing.
            if (addPurchaseFactorDto.Discount > 0)
            {
                transactions.Add(new TransactionDto()
                {
                    SubsidiaryAccountId =
                        AccountingHelper.GetDefaultActionSubId(AccountingAction.BuyDiscount),
                    Amount = addPurchaseFactorDto.Discount,
                    Description = "تخفیف خرید کالا",
                    TransactionType = AccountTransactionType.Creditor
                });
            }
            // The Buy debit is always added, using the full FactorSum, whatever the payment state.
            transactions.Add(new TransactionDto()
            {
                SubsidiaryAccountId =
                    AccountingHelper.GetDefaultActionSubId(AccountingAction.Buy),
                Amount = addPurchaseFactorDto.FactorSum,
                Description = "خرید کالا",
                TransactionType = AccountTransactionType.Debtor
            });

            // Sorts the lines by TransactionType descending so all lines of one side come before
            // the other; the existing comment above the release sorts covers the same intent.
            accountDocument.Transactions = transactions
                .OrderByDescending(x => x.TransactionType)
                .ToList();

            var result = await _albenorAccountingService.AddAccountDocumentAsync(accountDocument);

            return result;
        }

        /// <summary>
        /// Rotation variant of the purchase receipt. It ignores payments, discount and the
        /// supplier, and posts FactorSum as a debit to WareHouseTurn against a credit to
        /// WareHouseOutComeTurn. This is the mirror of the rotation release document.
        /// </summary>
        public async Task<int> AddPurchaseFactorAccountDocumentForWarehouseRotationAsync(AddPurchaseFactorDto addPurchaseFactorDto, int customFactorId)
        {
            // Unlike the plain purchase, there is no AccountingPersonId check, because no
            // person-linked line is created.
            var accountDocument = new AddAccountDocumentDto
            {
                Type = AccountingDocumentType.Daily,
                CreatorId = _httpContextAccessor.HttpContext.User.Identity.GetUserId().ToString(),
                CustomType = (int)AccountingDocumentCustomType.OutComeWareHouse,
                RegisterDate = addPurchaseFactorDto.PurchaseDate,
                Status = AccountDocumentStatus.Confirmed,
                Description = $" سند رسید انبار به شماره {customFactorId}"
            };

            var accountingId = AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseOutComeTurn);
            var turn = AccountingHelper.GetDefaultActionSubId(AccountingAction.WareHouseTurn);
            // The same text is used for the header and both lines.
            var description = $" سند رسید انبار به شماره {customFactorId}";

            var transactions = new List<TransactionDto>()
            {
                new()
                {
                    // The Turn sub-account is debited here, while the rotation release debits the
                    // OutComeTurn sub-account.
                    SubsidiaryAccountId = turn,
                    Description = description,
                    Amount = addPurchaseFactorDto.FactorSum,
                    TransactionType = AccountTransactionType.Debtor
                },
                new()
                {
                    SubsidiaryAccountId = accountingId,
                    Description = description,
                    Amount = addPurchaseFactorDto.FactorSum,
                    TransactionType = AccountTransactionType.Creditor
                }
            };



            accountDocument.Transactions = transactions
                .OrderByDescending(x => x.TransactionType)
                .ToList();

            var result = await _albenorAccountingService.AddAccountDocumentAsync(accountDocument);

            return result;
        }

        /// <summary>
        /// Builds a sale-invoice document. Debits cover bank receipts, the sale discount, the
        /// customer's unpaid balance and the basic and supplementary insurance shares; one credit
        /// of FactorSum goes to Sale. Lines are kept in the order they are added.
        /// </summary>
        public async Task<int> AddSaleFactorAccountDocumentAsync(AddSaleFactorDto addSaleFactorDto, int customFactorId)
        {
			int result;

			var accountDocument = new AddAccountDocumentDto
			{
                Type = AccountingDocumentType.Daily,
                CreatorId = _httpContextAccessor.HttpContext.User.Identity.GetUserId().ToString(),
                CustomType = (int)AccountingDocumentCustomType.OutComeWareHouse,
                RegisterDate = DateTime.Now,
                Status = AccountDocumentStatus.Confirmed,
                Description = $"سند فاکتور فروش  به شماره {customFactorId}"

            };

			// One up-front lookup fetches accounting objects for every payment bank and for the
			// basic and supplementary insurers; the insurance lines further down rely on this
			// result. Absent insurer ids are sent as empty arrays.
			var accObjectsResult = await _albenorAccountingService.GetAccountingObjectForAccountDocumentAsync(
				new AddReceptionAccountingObjectDto
				{
					Banks = addSaleFactorDto.Payments.Select(x => x.BankId).ToArray(),
					InsuranceIds = addSaleFactorDto.InsuranceId.HasValue
						? new[] { addSaleFactorDto.InsuranceId.Value }
						: Array.Empty<int>(),
					SupplementInsuranceIds = addSaleFactorDto.SupplementInsuranceId.HasValue
						? new[] { addSaleFactorDto.SupplementInsuranceId.Value }
						: Array.Empty<int>()
				});

            var transactions = new List<TransactionDto>();

			// Payments are turned into debit lines only when Paid is positive; with Paid at zero,
			// any Payments entries are ignored.
			if (addSaleFactorDto.Paid > decimal.Zero)
			{
				foreach (var item in addSaleFactorDto.Payments)
				{
					var bankname = await _context.Banks.Where(x => x.Id == item.BankId).Select(x => x.Name).FirstOrDefaultAsync();

					// Throws if no accounting object came back for this bank, which stops the
					// whole document.
					var bankAccObj = accObjectsResult.BanksAcc.First(x => x.BankId == item.BankId);

					transactions.Add(new TransactionDto
					{
						SubsidiaryAccountId =
                    AccountingHelper.GetDefaultActionSubId(AccountingAction.BankDeposit),
						Description = $"تراکنش واریز به حساب {bankname} بابت فروش کالا",
						Amount = item.Amount,
						AccountingObjectId = bankAccObj.AccountingObjectId,
						TransactionType = AccountTransactionType.Debtor
					});
				}
			}

            // The discount is a debit to SaleDiscount with no accounting object.
            if (addSaleFactorDto.Discount > 0)
            {
                var saleDiscountSubId = AccountingHelper.GetDefaultActionSubId(AccountingAction.SaleDiscount);

                transactions.Add(new TransactionDto()
                {
                    Amount = addSaleFactorDto.Discount,
                    TransactionType = AccountTransactionType.Debtor,
                    SubsidiaryAccountId = saleDiscountSubId,
                    Description = "تخفیفات فروش"
                });
            }

            // An unpaid balance is charged to a person as a Partner debit. That person is the
            // accounting person if one is given; otherwise the first match among doctor,
            // assistant, patient and secretary objects. For example, Payable 1000 and Paid 700
            // give a 300 debit.
            if (addSaleFactorDto.Paid < addSaleFactorDto.Payable)
            {
                // حساب تفضیل بیمار را دریافت کن
                var accObjectId = 0;
                var accObjectName = string.Empty;
                // An explicit accounting person takes priority, and the role-based lookup in the
                // else branch is skipped.
                if (addSaleFactorDto.AccountingPersonId.HasValue)
                {
                    var accountingPerson = await _albenorAccountingService.GetAccountingPersonByIdAsync(
                        new Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountingPersonById.Request()
                            { Id = addSaleFactorDto.AccountingPersonId.Value });
                    accObjectName = accountingPerson.FirstName + " " + accountingPerson.LastName;

                    if (string.IsNullOrEmpty(accObjectName))
                    {
                        accObjectName = accountingPerson.Name;
                    }
                    // As in the purchase flow, a person without accounting objects causes a
                    // BadRequestException instead of a line with no object.
                    if (!accountingPerson.AccountingObjects.Any())
                    {
                        throw new BadRequestException("حساب تفضیل " + accObjectName + " ساخته نشده است");
                    }
                    // Only the person's first accounting object is used.
                    accObjectId = accountingPerson.AccountingObjects.First().Id;
                }
                else
                {
                    
                    // A single call resolves accounting objects for whichever of doctor,
                    // assistant, secretary and patient ids are present. The checks below run in
                    // sequence, and each match overwrites the id and name set by an earlier one.
                    var accObjcets =
                        await _albenorAccountingService.GetAccountingObjectForAccountDocumentAsync(
                            new AddReceptionAccountingObjectDto
                            {
                                DoctorIds = addSaleFactorDto.DoctorId.HasValue
                                    ? new[] { addSaleFactorDto.DoctorId.Value }
                                    : Array.Empty<int>(),
                                AssistantIds = addSaleFactorDto.AssistantId.HasValue
                                    ? new[] { addSaleFactorDto.AssistantId.Value }
                                    : Array.Empty<int>(),
                                SecretaryIds = addSaleFactorDto.SecretaryId.HasValue
                                    ? new[] { addSaleFactorDto.SecretaryId.Value }
                                    : null,
                                PatientIds = addSaleFactorDto.PatientId.HasValue
                                    ? new[] { addSaleFactorDto.PatientId.Value }
                                    : Array.Empty<int>()
                            });
                    

                    // The checks run as doctor, then assistant, then patient, then secretary, so
                    // when several are present the last one found wins. For example, a doctor and
                    // a patient together end with the patient's object and name.
                    if (accObjcets.DoctorAcc?.Any() == true)
                    {
                        accObjectId = accObjcets.DoctorAcc.First().AccountingObjectId;
                        // The display name is read from the database separately from the
                        // accounting object, only for the description text.
                        accObjectName = await _context.Doctors.Where(x => x.Id == addSaleFactorDto.DoctorId)
                            .Select(x => x.User.FirstName + " " + x.User.LastName).FirstOrDefaultAsync();
                    }

                    if (accObjcets.AssistantAcc?.Any() == true)
                    {
                        accObjectId = accObjcets.AssistantAcc.First().AccountingObjectId;
                        accObjectName = await _context.Users.Where(x => x.Id == addSaleFactorDto.AssistantId)
                            .Select(x => x.FirstName + " " + x.LastName).FirstOrDefaultAsync();
                    }

                    // This branch tests only for null, while the others also require at least one
                    // element.
                    if (accObjcets.PatientAcc != null)
                    {
                        accObjectId = accObjcets.PatientAcc.First().AccountingObjectId;
                        accObjectName = await _context.Patients.Where(x => x.Id == addSaleFactorDto.PatientId)
                            .Select(x => x.User.FirstName + " " + x.User.LastName).FirstOrDefaultAsync();
                    }

                    if (accObjcets.SecretaryAcc?.Any() == true)
                    {
                        accObjectId = accObjcets.SecretaryAcc.First().AccountingObjectId;
                        accObjectName = await _context.Users.Where(x => x.Id == addSaleFactorDto.SecretaryId)
                            .Select(x => x.FirstName + " " + x.LastName).FirstOrDefaultAsync();
                    }

                }

                // The remaining balance is Payable minus Paid, always positive inside this branch.
                var gerdAndNaghsDyf = (decimal)addSaleFactorDto.Payable - addSaleFactorDto.Paid;

                // If no role matched, accObjectId stays 0 and the name stays empty, and the line
                // is still added with those values.
                transactions.Add(new TransactionDto()
                {
                    SubsidiaryAccountId =
                        AccountingHelper.GetDefaultActionSubId(AccountingAction.Partner),
                    Description = $"تراکنش بدهی {accObjectName} بابت خرید کالا",
                    Amount = gerdAndNaghsDyf,
                    AccountingObjectId = accObjectId,
                    TransactionType = AccountTransactionType.Debtor
                });
            }
            // The basic insurance share is booked only when both the amount is positive and an
            // insurer id is set; a positive amount without an id adds no line.
            if (addSaleFactorDto.InsuranceShareAmount > 0)
            {
                if (addSaleFactorDto.InsuranceId.HasValue)
                {
                    var insuranceName = await _context.Insurances.Where(x => x.Id == addSaleFactorDto.InsuranceId)
                         .Select(x => x.Name).FirstOrDefaultAsync();

                    var insuranceAccSub = AccountingHelper.GetDefaultActionSubId(AccountingAction.InsuranceShare);

                    // Uses the first insurance object from the initial lookup, which was requested
                    // only for this invoice's InsuranceId.
                    transactions.Add(new TransactionDto()
                    {
                        AccountingObjectId = accObjectsResult.InsuranceAcc.First().AccountingObjectId,
                        Amount = (decimal)addSaleFactorDto.InsuranceShareAmount,
                        TransactionType = AccountTransactionType.Debtor,
                        SubsidiaryAccountId = insuranceAccSub,
                        Description = "سهم بیمه " + insuranceName + " از فروش کالا"
                    });
                }
            }

            // Same rule for the supplementary insurer: a positive amount and a set id are both
            // required.
            if (addSaleFactorDto.SupplementInsuranceShareAmount > 0)
            {
                if (addSaleFactorDto.SupplementInsuranceId.HasValue)
                {
                    var insuranceName = await _context.SupplementaryInsurances
                        .Where(x => x.Id == addSaleFactorDto.SupplementInsuranceId).Select(x => x.Title)
                        .FirstOrDefaultAsync();

                    // Both insurance shares post to the same InsuranceShare sub-account and are
                    // told apart only by their accounting object and description.
                    var insuranceAccSub = AccountingHelper.GetDefaultActionSubId(AccountingAction.InsuranceShare);

                    transactions.Add(new TransactionDto()
                    {
                        AccountingObjectId = accObjectsResult.SupplementInsuranceAcc.First().AccountingObjectId,
                        Amount = (decimal)addSaleFactorDto.SupplementInsuranceShareAmount,
                        TransactionType = AccountTransactionType.Debtor,
                        SubsidiaryAccountId = insuranceAccSub,
                        Description = "سهم بیمه تکمیلی  " + insuranceName + " از فروش کالا"
                    });
                }
            }

            // The Sale credit is always the full FactorSum, added last.
            transactions.Add(new TransactionDto()
			{
				SubsidiaryAccountId =
					AccountingHelper.GetDefaultActionSubId(AccountingAction.Sale),
					Amount = (decimal)addSaleFactorDto.FactorSum,
				Description = "فروش",
				TransactionType = AccountTransactionType.Creditor
			});

			// Unlike the release and purchase documents, these lines are not sorted, so debits
			// come first in insertion order, with the single credit at the end.
			accountDocument.Transactions = transactions;

			result = await _albenorAccountingService.AddAccountDocumentAsync(accountDocument);

			return result;

		}


        /// <summary>
        /// Pharmacy-invoice counterpart of the sale document, with the same bank, discount,
        /// insurance and Sale lines. The unpaid balance always goes to the invoice's patient,
        /// because PatientId is used directly rather than an optional accounting person or staff
        /// roles.
        /// </summary>
        public async Task<int> AddPharmacyFactorAccountDocumentAsync(CreatePharmacyFactorDto addSaleFactorDto, int customFactorId)
        {
            int result;

            var accountDocument = new AddAccountDocumentDto
            {
                Type = AccountingDocumentType.Daily,
                CreatorId = _httpContextAccessor.HttpContext.User.Identity.GetUserId().ToString(),
                CustomType = (int)AccountingDocumentCustomType.OutComeWareHouse,
                RegisterDate = DateTime.Now,
                Status = AccountDocumentStatus.Confirmed,
                Description = $"سند فاکتور فروش دارو به شماره {customFactorId}"

            };

            // Same combined lookup as the sale flow; the insurance lines rely on this result.
            var accObjectsResult = await _albenorAccountingService.GetAccountingObjectForAccountDocumentAsync(
                new AddReceptionAccountingObjectDto
                {
                    Banks = addSaleFactorDto.Payments.Select(x => x.BankId).ToArray(),
                    InsuranceIds = addSaleFactorDto.InsuranceId.HasValue
                        ? new[] { addSaleFactorDto.InsuranceId.Value }
                        : Array.Empty<int>(),
                    SupplementInsuranceIds = addSaleFactorDto.SupplementInsuranceId.HasValue
                        ? new[] { addSaleFactorDto.SupplementInsuranceId.Value }
                        : Array.Empty<int>()
                });

            var transactions = new List<TransactionDto>();

            // Bank debit lines are created only when Paid is positive, one per payment.
            if (addSaleFactorDto.Paid > decimal.Zero)
            {
                foreach (var item in addSaleFactorDto.Payments)
                {
                    var bankname = await _context.Banks.Where(x => x.Id == item.BankId).Select(x => x.Name).FirstOrDefaultAsync();

                    // A payment bank with no accounting object makes First throw, and the document
                    // is not created.
                    var bankAccObj = accObjectsResult.BanksAcc.First(x => x.BankId == item.BankId);

                    transactions.Add(new TransactionDto
                    {
                        SubsidiaryAccountId =
                            AccountingHelper.GetDefaultActionSubId(AccountingAction.BankDeposit),
                        Description = $"تراکنش واریز به حساب {bankname} بابت فروش کالا",
                        Amount = item.Amount,
                        AccountingObjectId = bankAccObj.AccountingObjectId,
                        TransactionType = AccountTransactionType.Debtor
                    });
                }
            }

            // A positive discount becomes a SaleDiscount debit with no accounting object.
            if (addSaleFactorDto.Discount > 0)
            {
                var saleDiscountSubId = AccountingHelper.GetDefaultActionSubId(AccountingAction.SaleDiscount);

                transactions.Add(new TransactionDto()
                {
                    Amount = addSaleFactorDto.Discount,
                    TransactionType = AccountTransactionType.Debtor,
                    SubsidiaryAccountId = saleDiscountSubId,
                    Description = "تخفیفات فروش"
                });
            }

            // When Paid is below Payable, the shortfall is charged to the patient. For example,
            // Payable 500 and Paid 200 give a 300 Partner debit on the patient's accounting
            // object.
            if (addSaleFactorDto.Paid < addSaleFactorDto.Payable)
            {
                // The patient's accounting object is fetched in a separate call, only when a
                // balance remains.
                var patientAccObjects = await _albenorAccountingService.GetAccountingObjectForAccountDocumentAsync(
                    new AddReceptionAccountingObjectDto
                    {
                        PatientIds = new[] { addSaleFactorDto.PatientId }
                    });
                // First throws if the patient has no accounting object, which aborts the document.
                var accObjectId = patientAccObjects.PatientAcc.First().AccountingObjectId;
                // The patient's name is used only in the description and may be null if no patient
                // row matches.
                var accObjectName = await _context.Patients.Where(x => x.Id == addSaleFactorDto.PatientId)
                    .Select(x => x.User.FirstName + " " + x.User.LastName).FirstOrDefaultAsync();


                var gerdAndNaghsDyf = (decimal)addSaleFactorDto.Payable - addSaleFactorDto.Paid;

                transactions.Add(new TransactionDto()
                {
                    SubsidiaryAccountId =
                        AccountingHelper.GetDefaultActionSubId(AccountingAction.Partner),
                    Description = $"تراکنش بدهی {accObjectName} بابت خرید کالا",
                    Amount = gerdAndNaghsDyf,
                    AccountingObjectId = accObjectId,
                    TransactionType = AccountTransactionType.Debtor
                });
            }
            // The insurance share is added only when the amount is positive and an insurer id is
            // set.
            if (addSaleFactorDto.InsuranceShareAmount > 0)
            {
                if (addSaleFactorDto.InsuranceId.HasValue)
                {
                    var insuranceName = await _context.Insurances.Where(x => x.Id == addSaleFactorDto.InsuranceId)
                        .Select(x => x.Name).FirstOrDefaultAsync();

                    var insuranceAccSub = AccountingHelper.GetDefaultActionSubId(AccountingAction.InsuranceShare);

                    transactions.Add(new TransactionDto()
                    {
                        AccountingObjectId = accObjectsResult.InsuranceAcc.First().AccountingObjectId,
                        Amount = (decimal)addSaleFactorDto.InsuranceShareAmount,
                        TransactionType = AccountTransactionType.Debtor,
                        SubsidiaryAccountId = insuranceAccSub,
                        Description = "سهم بیمه " + insuranceName + " از فروش کالا"
                    });
                }
            }

            // The supplementary share follows the same two conditions and uses the same
            // InsuranceShare sub-account as the basic share.
            if (addSaleFactorDto.SupplementInsuranceShareAmount > 0)
            {
                if (addSaleFactorDto.SupplementInsuranceId.HasValue)
                {
                    var insuranceName = await _context.SupplementaryInsurances
                        .Where(x => x.Id == addSaleFactorDto.SupplementInsuranceId).Select(x => x.Title)
                        .FirstOrDefaultAsync();

                    var insuranceAccSub = AccountingHelper.GetDefaultActionSubId(AccountingAction.InsuranceShare);

                    transactions.Add(new TransactionDto()
                    {
                        AccountingObjectId = accObjectsResult.SupplementInsuranceAcc.First().AccountingObjectId,
                        Amount = (decimal)addSaleFactorDto.SupplementInsuranceShareAmount,
                        TransactionType = AccountTransactionType.Debtor,
                        SubsidiaryAccountId = insuranceAccSub,
                        Description = "سهم بیمه تکمیلی  " + insuranceName + " از فروش کالا"
                    });
                }
            }

            // The single credit, for the full FactorSum, is added last.
            transactions.Add(new TransactionDto()
            {
                SubsidiaryAccountId =
                    AccountingHelper.GetDefaultActionSubId(AccountingAction.Sale),
                Amount = (decimal)addSaleFactorDto.FactorSum,
                Description = "فروش",
                TransactionType = AccountTransactionType.Creditor
            });

            // Lines keep insertion order, as in the sale flow.
            accountDocument.Transactions = transactions;

            result = await _albenorAccountingService.AddAccountDocumentAsync(accountDocument);

            return result;

        }

        /// <summary>
        /// Reads the current center's setting for automatic release documents; FirstOrDefaultAsync
        /// yields false when the center has no settings row.
        /// </summary>
        public async Task<bool> AutoAddWareHouseReleaseAccountDocumentAsync()
        {
	        var centerInfo = _centerService.GetCenterId();

            return await _context.CenterSettings.FilterCenter(centerInfo)
                .Select(x => x.Accounting.AutoAddWareHouseReleaseAccountDocument)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Same lookup for the automatic transfer-document flag, defaulting to false when no row
        /// exists.
        /// </summary>
        public async Task<bool> AutoAddWareTransferAccountDocumentAsync()
        {
	        var centerInfo = _centerService.GetCenterId();

			return await _context.CenterSettings.FilterCenter(centerInfo)
				.Select(x => x.Accounting.AutoAddWareHouseTransferAccountDocument)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Same lookup for the automatic purchase-invoice document flag.
        /// </summary>
        public async Task<bool> AutoAddPurchaseFactorAccountDocumentAsync()
        {
			var centerInfo = _centerService.GetCenterId();

			return await _context.CenterSettings.FilterCenter(centerInfo)
				.Select(x => x.Accounting.AutoAddPurchaseFactorAccountDocument)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Same lookup for the automatic sale-invoice document flag.
        /// </summary>
        public async Task<bool> AutoAddSaleFactorAccountDocumentAsync()
        {
			var centerInfo = _centerService.GetCenterId();

			return await _context.CenterSettings.FilterCenter(centerInfo)
				.Select(x => x.Accounting.AutoAddSaleFactorAccountDocument)
                .FirstOrDefaultAsync();
		}
		
		
	    /// <summary>
	    /// Returns the summed cost of the given materials. An item with a UnitPrice uses it
	    /// directly; otherwise the average SubUnitPurchasePrice of the current office and clinic's
	    /// purchase-invoice lines for that material is used. The rounded average is stored back on
	    /// the item's UnitPrice.
	    /// </summary>
	    public async Task<long> CalcMaterialCostForWareHouseReleaseAsync(List<WareHouseReleaseItemDto> materials)
		{
			// The center ids limit the price history to invoices of the current office and clinic,
			// so the same material can cost differently in other centers.
			var centerInfo = _centerService.GetCenterId();

			// Each item's cost is rounded before it is added, so the total is a sum of rounded
			// parts rather than a rounding of the exact total.
			long cost = 0;

			foreach (var item in materials)
			{
				// Every failure inside the loop, whether from the query or from the averaging, is
				// turned into the same BadRequestException, so the caller cannot tell which step
				// failed.
				try
				{
					// A supplied unit price skips the database entirely. For example, UnitPrice
					// 2500 and Count 4 add 10000.
					if (item.UnitPrice.HasValue)
					{
						cost += ((decimal)item.UnitPrice.Value * item.Count).ToRoundMoney();
						continue;
					}

					// Loads all matching purchase prices into memory and averages them there, one
					// query per unpriced item.
					var averageCostDecimal = await _context.PurchaseFactorDetails
						.Where(x => x.Factor.OfficeId == centerInfo.OfficeId && x.Factor.ClinicId ==  centerInfo.ClinicId 
                                                                             && x.MaterialId == item.MaterialId)
						.Select(x => x.SubUnitPurchasePrice)
						.ToListAsync();


                    // This is a plain mean over invoice lines, not weighted by purchased quantity:
                    // lines priced 100 and 300 average 200 regardless of how many units each
                    // bought.
                    var averageCost = averageCostDecimal.Average();
					// Writes the rounded average onto the item, so a later pass over the same list
					// takes the UnitPrice branch.
					item.UnitPrice = averageCost.ToRoundMoney();
                    // The cost uses the unrounded average times Count and is rounded only
                    // afterwards. For example, an average of 10.4 and Count 5 give 52 before
                    // rounding.
                    var costDecimal = averageCost * item.Count;

					cost += costDecimal.ToRoundMoney();

				}
				catch (Exception)
				{
					// Any exception above ends up here, so an item with no purchase history in
					// this center fails the whole calculation.
					throw new BadRequestException("برای کالا مورد نظر رسید انباری ثبت نشده و ارزش کالا قابل محاسبه نمی باشد");
				}
			}

			// The sum of all items' rounded costs; an empty list gives 0.
			return cost;
		}
    }
}
