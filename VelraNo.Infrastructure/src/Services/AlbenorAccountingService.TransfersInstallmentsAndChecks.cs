/*
 * Creates accounting documents for administrative costs and money transfers in an external
 * accounting API. Each one is a balanced pair of debit and credit lines, built only after the
 * accounting objects involved are checked in the local database against the request's clinic and
 * office. The class also passes installment, check and accounting-person operations through to the
 * same API. Every API call is preceded by SetAccessToken on the request object, which puts the
 * token onto that request. A money transfer also records a local bank deposit, linked to the
 * document id the API returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.BankTransaction;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services
{
    public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
    {
        /// <summary>
        /// Builds a certificated document with two lines of equal amount: a debit on the cost
        /// object and a credit on the bank object. Debits therefore always equal credits. Both
        /// objects are validated before anything is sent. It returns the document id from the
        /// external API, and no document is stored locally here.
        /// </summary>
        public async Task<int> CreateAdministrativeCostAccountDocumentAsync(CreateAdministrativeCostAccountDocumentRequestDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            // Transactions starts empty and is replaced once validation passes. request.Checks
            // must be non-null because Select is called on it directly. An empty list gives a
            // document with no checks.
            var accountDocument = new AccountingAddAccountDocumentModel.Request
            {
                FinancialYearId = request.FinancialYearId,
                Transactions = [],
                Type = AccountingDocumentType.ArticlesRecord,
                Status = AccountDocumentStatus.Certificated,
                RegisterDate = request.RegisterDate,
                Description = request.AccountDocumentDescription,
                CreatorId = _userService.CurrentUserId().ToString(),
                CustomType = (int)AccountingDocumentCustomType.AdministrativeCost,
                Checks = request.Checks.Select(x =>
                    new AccountingAddAccountDocumentModel.Request.CheckDto(x.CheckId)).ToList()
            };

            // The subsidiary accounts for both lines come from fixed default actions, not from the
            // request, so callers cannot pick them.
            var bankSubId = AccountingHelper.GetDefaultActionSubId(AccountingAction.AdministrativeCostPaymentBank);
            var accObjectSubId = AccountingHelper.GetDefaultActionSubId(AccountingAction.AdministrativeCostPaymentAccountingObject);


            // Filtering on ClinicId and OfficeId rejects an object id that exists but belongs to
            // another clinic or office. The BankId check rejects objects that are not banks.
            if (!await _context.AccountingObjects.AnyAsync(x => x.AccountingObjectId == request.BankAccountingObjectId && x.ClinicId == request.ClinicId && x.OfficeId == request.OfficeId && x.BankId != null))
            {
                throw new BadRequestException("حساب تفضیل بانک یافت نشد");
            }

            // The cost side must be an object with an AdministrativeCostId in the same clinic and
            // office, or the request ends with a bad-request error.
            if (!await _context.AccountingObjects.AnyAsync(x => x.AccountingObjectId == request.CostAccountingObjectId && x.ClinicId == request.ClinicId && x.OfficeId == request.OfficeId && x.AdministrativeCostId != null))
            {
                throw new BadRequestException("حساب تفضیل هزینه یافت نشد");
            }

            // The names are looked up only after both checks pass, and they are used only in the
            // line descriptions.
            var bankName = await GetAccountingObjectNameAsync(request.BankAccountingObjectId);
            var costObjectName = await GetAccountingObjectNameAsync(request.CostAccountingObjectId);

            accountDocument.Transactions =
            [
                new AccountingAddAccountDocumentModel.Request.TransactionDto
                {
                    // The debit line goes to the cost object and the matching credit to the bank.
                    // For example, an Amount of 500 gives a 500 debit and a 500 credit.
                    AccountingObjectId = request.CostAccountingObjectId,
                    Amount = request.Amount,
                    TransactionType = AccountTransactionType.Debtor,
                    SubsidiaryAccountId = accObjectSubId,
                    Description = $"تراکنش پرداخت {costObjectName} "
                },
                new AccountingAddAccountDocumentModel.Request.TransactionDto
                {
                    AccountingObjectId = request.BankAccountingObjectId,
                    Amount = request.Amount,
                    TransactionType = AccountTransactionType.Creditor,
                    SubsidiaryAccountId = bankSubId,
                    Description = $"تراکنش پرداخت از حساب {bankName} بابت {costObjectName} "
                }
            ];

            // The token must be on the request before AddAccountDocumentAsync is called.
            await SetAccessToken(accountDocument);

            var accountDocumentData = await _accountingApi.AddAccountDocumentAsync(accountDocument);

            return accountDocumentData.AccountDocumentId;
        }

        /// <summary>
        /// Moves an amount between two accounting objects. Both must be bank objects in the
        /// request's clinic and office, whatever TransferType says. Unlike the administrative-cost
        /// document, this one carries no checks. After the API creates the document, a deposit bank
        /// transaction is recorded with the new document id. If that second call throws, the
        /// external document already exists and is not removed here.
        /// </summary>
        public async Task<int> CreateMoneyTransferAccountDocumentAsync(CreateMoneyTransferAccountDocumentRequestDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var accountDocument = new AccountingAddAccountDocumentModel.Request
            {
                FinancialYearId = request.FinancialYearId,
                Transactions = [],
                Type = AccountingDocumentType.ArticlesRecord,
                Status = AccountDocumentStatus.Certificated,
                RegisterDate = request.RegisterDate,
                Description = request.AccountDocumentDescription,
                CreatorId = _userService.CurrentUserId().ToString(),
                CustomType = (int)AccountingDocumentCustomType.MoneyTransfer,
            };

            // BankId is projected as a nullable value. FirstOrDefaultAsync gives null when no row
            // matches, and the BankId != null filter means a matching row always has a value, so
            // null here means the origin was not found or is not a bank.
            var sourceBankId = await _context.AccountingObjects.Where(x =>
                x.AccountingObjectId == request.OriginAccountingObjectId && x.ClinicId == request.ClinicId &&
                x.OfficeId == request.OfficeId && x.BankId != null).Select(x => x.BankId).FirstOrDefaultAsync();

            if (sourceBankId == null)
            {
                throw new BadRequestException("حساب تفضیل بانک مبدا صحیح نمی باشد");
            }

            // Same lookup for the destination, with its own error so the caller can tell which
            // side failed.
            var destBankId = await _context.AccountingObjects.Where(x =>
                x.AccountingObjectId == request.DestinationAccountingObjectId && x.ClinicId == request.ClinicId &&
                x.OfficeId == request.OfficeId && x.BankId != null).Select(x => x.BankId).FirstOrDefaultAsync();

            if (destBankId == null)
            {
                throw new BadRequestException("حساب تفضیل بانک مقصد صحیح نمی باشد ");
            }


            var originName = await GetAccountingObjectNameAsync(request.OriginAccountingObjectId);
            var destinationName = await GetAccountingObjectNameAsync(request.DestinationAccountingObjectId);

            accountDocument.Transactions =
            [
                new AccountingAddAccountDocumentModel.Request.TransactionDto
                {
                    // The destination is debited and the origin credited for the same Amount. The
                    // subsidiary account for each side is picked by GetMoneyTransferSubId, using
                    // the transfer type and the side.
                    AccountingObjectId = request.DestinationAccountingObjectId,
                    Amount = request.Amount,
                    TransactionType = AccountTransactionType.Debtor,
                    SubsidiaryAccountId = GetMoneyTransferSubId(request.TransferType, false),
                    Description = $"تراکنش واریز به حساب {destinationName}"
                },
                new AccountingAddAccountDocumentModel.Request.TransactionDto
                {
                    AccountingObjectId = request.OriginAccountingObjectId,
                    Amount = request.Amount,
                    TransactionType = AccountTransactionType.Creditor,
                    SubsidiaryAccountId = GetMoneyTransferSubId(request.TransferType, true),
                    Description = $"تراکنش برداشت از حساب {originName}"
                }
            ];
            await SetAccessToken(accountDocument);

            var accountDocumentData = await _accountingApi.AddAccountDocumentAsync(accountDocument);




            // The .Value reads cannot fail, because a null for either id was rejected above. The
            // bank transaction records a deposit into the destination bank from the source bank,
            // dated with the document's RegisterDate.
            await _bankTransactionService.DepositFromTransferAsync(new CreateBankTransactionForTransferFromBank(bankId: destBankId.Value, sourceBankId: sourceBankId.Value, amount: request.Amount, accountDocumentId: accountDocumentData.AccountDocumentId, date: request.RegisterDate), false);

            return accountDocumentData.AccountDocumentId;
        }




        /// <summary>
        /// Maps a transfer type and side to a subsidiary account id. BankToAccountingObject gives
        /// the bank-transfer account to the origin and the accounting-object-transfer account to
        /// the destination. AccountingObjectToAccountingObject gives the accounting-object account
        /// to the origin and the bank account to the destination. AccountingObjectToBank,
        /// BankToBank and any other value give the bank-transfer account to both sides.
        /// </summary>
        private int GetMoneyTransferSubId(MoneyTransferType type, bool isOrigin)
        {
            return type switch
            {
                MoneyTransferType.AccountingObjectToBank => AccountingHelper.GetDefaultActionSubId(AccountingAction.BankMoneyTransfer),
                MoneyTransferType.BankToAccountingObject => isOrigin ? AccountingHelper.GetDefaultActionSubId(AccountingAction.BankMoneyTransfer) : AccountingHelper.GetDefaultActionSubId(AccountingAction.AccountingObjectMoneyTransfer),
                MoneyTransferType.BankToBank => AccountingHelper.GetDefaultActionSubId(AccountingAction.BankMoneyTransfer),
                MoneyTransferType.AccountingObjectToAccountingObject => isOrigin ? AccountingHelper.GetDefaultActionSubId(AccountingAction.AccountingObjectMoneyTransfer) : AccountingHelper.GetDefaultActionSubId(AccountingAction.BankMoneyTransfer),
                _ => AccountingHelper.GetDefaultActionSubId(AccountingAction.BankMoneyTransfer)
            };
        }

        /// <summary>
        /// Builds a selection list with one entry per MoneyTransferType value, using its display
        /// name as the title. Cast&lt;int&gt; needs the enum's underlying type to be int, or it
        /// throws InvalidCastException. The result is built into a list at once.
        /// </summary>
        public IEnumerable<SelectListItemDto> GetMoneyTransferTypes()
        {
            return typeof(MoneyTransferType).GetEnumValues().Cast<int>().Select(p => new SelectListItemDto()
            {
                Id = p,
                Title = ((MoneyTransferType)p).GetDisplayName()
            }).ToList();
        }


        /// <summary>
        /// Like most installment and check methods below, this one only puts the token on the
        /// request and forwards it. The API's response is returned unchanged.
        /// </summary>
        public async Task<AccountingCreateInstallmentModel.Response> CreateInstallmentAsync(AccountingCreateInstallmentModel.Request request)
        {
            await SetAccessToken(request);
            return await _accountingApi.CreateInstallmentAsync(request);
        }

        public async Task UpdateInstallmentAsync(AccountingUpdateInstallmentModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            await SetAccessToken(request);

            await _accountingApi.UpdateInstallmentAsync(request);
        }

        public async Task DeleteInstallmentAsync(AccountingDeleteInstallmentModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            await SetAccessToken(request);

            await _accountingApi.DeleteInstallmentAsync(request);
        }

        /// <summary>
        /// The paged result from the API is returned as it is, with no local filtering or mapping.
        /// </summary>
        public async Task<PagedList<AccountingGetInstallmentModel.Response>> GetInstallmentsAsync(
            AccountingGetInstallmentModel.Request request)
        {
            await SetAccessToken(request);

            var data = await _accountingApi.GetInstallmentsAsync(request);


            return data;
        }

        public async Task<AccountingPayInstallmentModel.Response> PayInstallmentAsync(
            AccountingPayInstallmentModel.Request request)
        {
            await SetAccessToken(request);
            // CreatorId is always replaced with the current user's id, so any value the caller set
            // is discarded.
            request.CreatorId = _userService.CurrentUserId().ToString();

            return await _accountingApi.PayInstallmentAsync(request);
        }

        public async Task<List<AccountingGetFeatureInstallmentModel.Response>> GetFeatureInstallmentsAsync(
            AccountingGetFeatureInstallmentModel.Request request)
        {
            await SetAccessToken(request);

            return await _accountingApi.GetFeatureInstallmentsAsync(request);
        }

        public async Task<List<AccountingGetOverdoueInstallmentModel.Response>> GetOverdueInstallmentsAsync(
            AccountingGetOverdoueInstallmentModel.Request request)
        {
            await SetAccessToken(request);

            return await _accountingApi.GetOverdueInstallmentsAsync(request);
        }

        #region Check

        /// <summary>
        /// The check operations follow the same pattern: attach the token, then call the matching
        /// API method.
        /// </summary>
        public async Task<AccountingCreateCheckModel.Response> CreateCheckAsync(
            AccountingCreateCheckModel.Request request)
        {
            await SetAccessToken(request);

            return await _accountingApi.CreateCheckAsync(request);
        }

        public async Task UpdateCheckAsync(AccountingUpdateCheckModel.Request request)
        {
            await SetAccessToken(request);

            await _accountingApi.UpdateCheckAsync(request);
        }

        public async Task DeleteCheckAsync(AccountingDeleteCheckModel.Request request)
        {
            await SetAccessToken(request);

            await _accountingApi.DeleteCheckAsync(request);
        }

        public async Task<PagedList<AccountingGetCheckModel.Response>> GetChecksAsync(
            AccountingGetCheckModel.Request request)
        {
            await SetAccessToken(request);

            return await _accountingApi.GetChecksAsync(request);
        }

        public async Task<List<AccountingGetCheckStatusModel.Response>> GetCheckStatusAsync()
        {
            // The status list takes no input, so an empty request is built only to carry the
            // access token.
            var request = new AccountingGetCheckStatusModel.Request();
            await SetAccessToken(request);

            return await _accountingApi.GetCheckStatusAsync(request);
        }

        #endregion

        /// <summary>
        /// Creates the person, then optionally a mobile phone and a work address, each with its own
        /// API call using the id returned by the first call. If a later call fails, the person
        /// already exists in the external system.
        /// </summary>
        public async Task<AccountingCreateAccountingPerson.Response> CreateAccountingPersonAsync(AccountingCreateAccountingPerson.Request request)
        {
            await SetAccessToken(request);
            var accountingPersonId = await _accountingApi.CreateAccountingPersonAsync(request);

            // A phone is sent whenever Mobile is non-null, so an empty string still produces a
            // phone call to the API.
            if (request.Mobile != null)
            {
                // The phone request reuses request.AccessToken, which is only filled by the
                // SetAccessToken call above, so that call must stay first.
                var phone = new BaseAccountingPersonPhoneRequest()
                {
                    PhoneNumber = request.Mobile,
                    PhoneType = PhoneType.Mobile,
                    AccessToken = request.AccessToken,
                };
                await _accountingApi.CreateAccountingPersonPhoneAsync(accountingPersonId.Id, phone);
            }

            if (request.Address != null)
            {
                // The address is sent only when Address is non-null. Province and City alone do
                // not trigger it. Street takes the Address text, the type is fixed to Work, and
                // the location, neighborhood and postal code are sent as null.
                var addressRequest = new CreateAccountingPersonAddress.Request
                {
                    Province = request.Province,
                    City = request.City,
                    AddressType = AccountingAddress.AccountingAddressType.Work,
                    Location = null,
                    Neighborhood = null,
                    PostalCode = null,
                    Street = request.Address,
                    AccessToken = request.AccessToken,
                };
                await _accountingApi.CreateAccountingPersonAddressAsync(accountingPersonId.Id, addressRequest);
            }

            return accountingPersonId;
        }

        /// <summary>
        /// Rejects a null request before SetAccessToken runs, then forwards the update.
        /// </summary>
        public async Task UpdateAccountingPersonAsync(AccountingUpdateAccountingPerson.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await SetAccessToken(request);
            await _accountingApi.UpdateAccountingPersonAsync(request);
        }

        public async Task DeleteAccountingPersonAsync(AccountingDeleteAccountingPerson.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            // The center from GetCenterId scopes both lookups through FilterCenter. Only
            // references to this person from purchase and sale factors within that filter block
            // the deletion.
            var centerInfo = _centerService.GetCenterId();
            // Both queries must find no factor with this AccountingPersonId. A single purchase or
            // sale factor is enough to raise the bad-request error instead.
            if (await _context.PurchaseFactors.FilterCenter(centerInfo).AnyAsync(x => x.AccountingPersonId == request.Id) == false &&
                await _context.SaleFactors.FilterCenter(centerInfo).AnyAsync(x => x.AccountingPersonId == request.Id) == false)
            {
                // The token is set only on the path that actually calls the API. A refused
                // deletion never reaches the external service.
                await SetAccessToken(request);
                await _accountingApi.DeleteAccountingPersonAsync(request);
            }
            else
            {
                throw new BadRequestException("اطلاعات این شخص در برنامه استفاده شده و قابل حذف نمی باشد");
            }
        }

        /// <summary>
        /// Forwards the paged search unchanged after attaching the token.
        /// </summary>
        public async Task<PagedList<AccountingGetAccountingPersons.Response>> GetAccountingPersonsAsync(AccountingGetAccountingPersons.Request request)
        {
            await SetAccessToken(request);
            return await _accountingApi.GetAccountingPersonsAsync(request);
        }

        public async Task<AccountingGetAccountingPersonById.Response> GetAccountingPersonByIdAsync(AccountingGetAccountingPersonById.Request request)
        {
            await SetAccessToken(request);
            return await _accountingApi.GetAccountingPersonByIdAsync(request);
        }

        public async Task<List<AccountingGetAccountingPersonBaseType.Response>> GetGetAccountingPersonBaseTypesAsync()
        {
            // As with check statuses, an empty request exists only to carry the token. The
            // base-type and sub-type lists are both fetched this way.
            var request = new AccountingGetAccountingPersonBaseType.Request();
            await SetAccessToken(request);
            return await _accountingApi.GetGetAccountingPersonBaseTypesAsync(request);
        }

        public async Task<List<AccountingGetAccountingPersonSubType.Response>> GetGetAccountingPersonSubTypesAsync()
        {
            var request = new AccountingGetAccountingPersonSubType.Request();
            await SetAccessToken(request);
            return await _accountingApi.GetGetAccountingPersonSubTypesAsync(request);
        }
    }
}
