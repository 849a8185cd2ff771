/*
 * Builds accounting documents and reports for the current center and sends them to the external
 * accounting API through _accountingApi, and handles that API's financial years. Almost every
 * public method first calls SetAccessToken on the outgoing request model and then makes one API
 * call, so the token must be set before the call is made. The receipt-and-payment and
 * income-declaration methods do more: they check accounting objects in the local database,
 * filtered to the current center, and build the transaction or description lists themselves. The
 * Excel export and the income declaration turn accounting object ids into display names through
 * GetAccountingObjectNameAsync.
 */
using System.Transactions;
using AutoMapper;
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.AccountingFinancialYear;
using VelraNo.Application.DTOs.Responses.AccountingFinancialYear;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services
{
    public partial class AlbenorAccountingService:IAlbenorAccountingService ,IScopedDependency, IAccountingFinancialYearService
    {
        /// <summary>
        /// Fetches transactions and writes them to Excel. The mapped request gets an object-id
        /// filter and an access token, and the API result's List is mapped to response rows. Each
        /// row then gets its object name from the database, and the rows go to the document service
        /// as one sheet.
        /// </summary>
        public async Task<MemoryStream> GetTransactionsExportToExcelAsync(GetCenterTransactionRequestDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            var apiRequest = _mapper.Map<AccountingGetTransactionsModel.Request>(request);
            await SetAccessToken(apiRequest);
            PagedList<AccountingGetTransactionsModel.Response> result;
            // The object-id filter is chosen in two steps. A type with no id fills accObjIds with
            // every id of that type. A specific id is checked second, so it always replaces the
            // filter, even when a type was also given. With neither set, accObjIds keeps whatever
            // the mapper produced.
            if (request.AccountingObjectType!=null)
            {
                if (request.AccountingObjectId==null)
                {
                    apiRequest.accObjIds = await GetAccountingObjectListByTypeAsync(request.AccountingObjectType.Value);
                }
            }
            if (request.AccountingObjectId!=null)
            {
                apiRequest.accObjIds = new List<int> { request.AccountingObjectId.Value };
            }
            result = await _accountingApi.GetTransactionsAsync(apiRequest,true);
            var mappedResult = _mapper.Map<List<GetCenterTransactionsResponse>>(result.List);
            // Each row is resolved with its own sequence of awaited database queries, so export
            // time grows with the row count. Rows with a null AccountingObjectId get an empty
            // name.
            foreach (var item in mappedResult)
            {
                item.AccountingObjectName= await GetAccountingObjectNameAsync(item.AccountingObjectId);
            }
            
            // Each row's Amount is split into two Excel columns by transaction type. For example,
            // a Debtor row with Amount 500 gives DebtAmount 500 and CredAmount 0, and a Creditor
            // row gives the reverse. Any other type gives 0 in both columns.
            var exportToExcelModel = new ExportToExcelModel<GetCenterTransactionsResponseExcelMoel>
            {
                Title = "تراکنش های حسابداری", 
                SheetName = "sheet1", 
                Items = mappedResult.Select(x => new GetCenterTransactionsResponseExcelMoel()
                {
                    CreateDate = x.CreateDate.ToJalaliDateTime(),
                    AccountDocumentRegisterDate = x.CreateDate.ToJalaliDateTime(),
                    AccountDocumentCustomId = x.AccountDocumentCustomId,
                    SubsidiaryAccountName = x.SubsidiaryAccountName,
                    AccountingObjectName = x.AccountingObjectName,
                    Description = x.Description,
                    DebtAmount = x.TransactionType==AccountTransactionType.Debtor?x.Amount:0,
                    CredAmount = x.TransactionType==AccountTransactionType.Creditor?x.Amount:0,
                    Balance = x.Balance
                }).ToList()
            };
            return _documentService.ExportReportToExcel(exportToExcelModel);
        }

        /// <summary>
        /// Forwards the request unchanged after attaching the token and returns the API response as
        /// is.
        /// </summary>
        public async Task<AccountingGetAccountingObjectBalanceModel.Response> GetAccountingObjectBalanceAsync(
            AccountingGetAccountingObjectBalanceModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await SetAccessToken(request);
            var response = await _accountingApi.GetAccountingObjectBalanceAsync(request);
            
            return response;
        }

        /// <summary>
        /// Builds a temporary receipt-and-payment document owned by the current user and checks the
        /// chosen accounting object against the request type. For a document issuance it replaces
        /// the descriptions, then posts the document and returns the new document id.
        /// </summary>
        public async Task<int> ReceiptAndPaymentAsync(ReceiptAndPaymentRequestDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var accountingRequest = new AccountingAddReceiptAndPaymentModel.Request
            {
                RegisterDate = request.RegisterDate,
                Description = request.Description,
                CreatorId = _userService.CurrentUserId().ToString(),
                CustomType = (int)AccountingDocumentType.ReceiptAndPayment,
                Status = AccountDocumentStatus.Temperory, 
                Type = request.Type,
                Source = request.Source,
                Total = request.Total,
                FinancialYearId = request.FinancialYearId,
                Descriptions = request.Descriptions,
                Cheques = request.Cheques?.Select(cheque => new AccountingAddReceiptAndPaymentModel.Request.Cheque
                {
                    AccountingObjectId = cheque.AccountingObjectId,
                    Amount = cheque.Amount,
                    ChequeId = cheque.ChequeId
                }).ToList(),
                MultimediaDocuments = request.MultimediaDocuments?.Select(doc => new AccountingAddReceiptAndPaymentModel.Request.MultimediaDocument
                {
                    FileName = doc.FileName,
                    OriginalFileName = doc.OriginalFileName,
                    FileType = doc.FileType ?? "application/octet-stream",
                    FileBase64 = doc.FileBuffer != null ? Convert.ToBase64String(doc.FileBuffer) : null,
                    Extension = doc.Extension,
                    Description = doc.Description
                }).ToList()
            };
            // A document issuance has no source, so any Source the caller supplied is dropped
            // before sending.
            if (request.Type == AccountingReceiptAndPaymentType.DocumentIssuance)
            {
                accountingRequest.Source = null;
            }
            // The lookup matches the request's object id against the accounting object id and is
            // limited to the current center. The matched object's type is then checked.
            var accountingObjects = await _context.AccountingObjects.FilterCenter(_centerService.GetCenterId()).Where(x=>x.AccountingObjectId ==request.AccountingObjectId).FirstOrDefaultAsync();
            // At most one type ends up in this list, because only the first matching object in the
            // center is read. If no object in the center has that id, the list is empty and both
            // the Receipt and Payment checks below fail.
            var objectTypes= accountingObjects!=null ? [accountingObjects.Type] : new List<AccountingObjectType>();
            switch (request.Type)
            {
                // A Receipt needs an object of type Payments, and a Payment needs one of type
                // Receipts. Any other request type, including DocumentIssuance, skips both checks.
                case AccountingReceiptAndPaymentType.Receipt:
                {
                    if (!objectTypes.Contains(AccountingObjectType.Payments))
                    {
                        throw new BadRequestException
                            ("در حالت دریافت حساب های تفضیلی از نوع داینامیک باید از یکی از حساب های تفضیلی تعریف شده در لیست حساب های بستانکار قابل پرداخت باشد");
                    }

                    break;
                }
                case AccountingReceiptAndPaymentType.Payment:
                {
                    if (!objectTypes.Contains(AccountingObjectType.Receipts))
                    {
                        throw new BadRequestException
                            ("در حالت پرداخت حساب های تفضیلی از نوع داینامیک باید از یکی از حساب های تفضیلی تعریف شده در لیست حساب های بدهکار قابل دریازت باشد");
                    }

                    break;
                }
            }
           
            // For a document issuance the caller's Descriptions are discarded and three fixed
            // lines are used instead. The first credits the Asset action subtype. The second
            // debits the subtype in request.DocumentIssuance. The third debits the bank accounting
            // object under the default Asset subsidiary id.
            if (request.Type==AccountingReceiptAndPaymentType.DocumentIssuance)
            {
                var bankSubId = AccountingHelper.GetDefaultActionSubId(action: AccountingAction.Asset);
                
                accountingRequest.Descriptions = new List<AccountingAddReceiptAndPaymentModel.Request.DescriptionItem>
                {
                    AccountingHelper.CreateDescription(requestEntityType: 1, 
                        subType: (int?)AccountingAction.Asset ,transactionType: (int)AccountTransactionType.Creditor),
                    AccountingHelper.CreateDescription(requestEntityType: 1, 
                        subType: (int?)request.DocumentIssuance, transactionType: (int)AccountTransactionType.Debtor),
                    AccountingHelper.CreateDescription(requestEntityType: 2, 
                        subType: request.BankAccountingObjectId,transactionType: (int)AccountTransactionType.Debtor,subTransactionType:bankSubId),
                };
            }
           
            // The token is attached only after the request is fully built. The method returns just
            // the AccountDocumentId from the API response.
            await SetAccessToken(accountingRequest);
            var response= (await _accountingApi.AddReceiptAndPaymentDocumentAsync(accountingRequest)).AccountDocumentId;
            return response;
        }

        /// <summary>
        /// ایجاد اعلامیه درآمد
        /// </summary>
        /// <param name="request">ایجاد اعلامیه درآمد وارد می شود</param>
        public async Task<int> CreateIncomeAccountDocumentAsync(CreateIncomeAccountDocumentDto request)
        {
            // Creates a temporary account-turnover document of the income-declaration custom type
            // with two transactions that balance each other. For example, Amount 1000 debits the
            // bank object by 1000 and credits the given subsidiary account by 1000.
            Ensure.ArgumentNotNull(request, nameof(request));

            var centerInfo = _centerService.GetCenterId();
            var accountDocument = new AccountingAddAccountDocumentModel.Request
            {
                FinancialYearId = request.FinancialYearId,
                Transactions = new List<AccountingAddAccountDocumentModel.Request.TransactionDto>(),
                Type = AccountingDocumentType.AccountTurnover,
                Status = AccountDocumentStatus.Temperory,
                RegisterDate = request.RegisterDate,
                Description="اعلامیه درآمد بابت "+request.Reason,
                CreatorId = _userService.CurrentUserId().ToString(),
                CustomType = (int?)AccountingDocumentCustomType.IncomeDeclaration,
            };
            var bankSubId = AccountingHelper.GetDefaultActionSubId(action: AccountingAction.TransferCashToBank);
            // The bank object must belong to the current center and be linked to a bank. If it is
            // not, a BadRequestException is thrown before any name lookup or API call.
            var bankAccObject= await _context.AccountingObjects.FilterCenter(centerInfo)
                .AnyAsync(x=>x.AccountingObjectId == request.BankAccountingObjectId && x.BankId != null);
            if (!bankAccObject)
            {
                throw new BadRequestException("حساب تفضیل بانک یافت نشد");
            }
            
            // The bank object's name only goes into the debit line's description. It can be empty
            // or null if the object has no resolvable link.
            var bankAccountingObjectName =await GetAccountingObjectNameAsync(request.BankAccountingObjectId);
            // Replaces the empty list set in the initializer. Only the debit line carries an
            // accounting object; the credit line names just a subsidiary account.
            accountDocument.Transactions =
            [
                new AccountingAddAccountDocumentModel.Request.TransactionDto
                {
                    AccountingObjectId = request.BankAccountingObjectId,
                    Amount = request.Amount,
                    TransactionType = AccountTransactionType.Debtor,
                    SubsidiaryAccountId = bankSubId,
                    Description="تراکنش واریز به حساب "+bankAccountingObjectName+" بابت "+request.Reason,
                },

                new AccountingAddAccountDocumentModel.Request.TransactionDto
                {
                    SubsidiaryAccountId = request.SubsidiaryAccountId,
                    Amount = request.Amount,
                    TransactionType = AccountTransactionType.Creditor,
                    Description="تراکنش اعلامیه درآمد بابت "+request.Reason,
                }
            ];
            await SetAccessToken(accountDocument);
            var response = (await _accountingApi.AddAccountDocumentAsync(accountDocument));
            return response.AccountDocumentId;
        }

        /// <summary>
        /// Unlike most methods here, there is no null check; the token is set and the request is
        /// forwarded.
        /// </summary>
        public async Task ReorderAccountDocumentAsync(
            AccountingReOrderAccountDocumentModel.Request request)
        {
            await SetAccessToken(request);
            await _accountingApi.ReOrderAccountDocumentsAsync(request);
        }

        /// <summary>
        /// Resolves an object's display name within the current clinic and office. The links are
        /// checked in a fixed order: user, insurance, supplementary insurance, bank, administrative
        /// cost. The first non-null link decides the name. It returns an empty string for a null
        /// id, an unknown object or no link, and null when the linked row itself is not found.
        /// </summary>
        private async Task<string> GetAccountingObjectNameAsync(int? accountingObjectId)
        {
            var centerInfo = _centerService.GetCenterId();
            if (accountingObjectId==null)
            {
                return string.Empty;
            }
            var accObject=await _context.AccountingObjects.FirstOrDefaultAsync(x => x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId
            && x.AccountingObjectId== accountingObjectId);
            if (accObject==null)
            {
                return string.Empty;
            }

            if (accObject.UserId != null)
            {
                // A user's name is the first and last name joined by one space.
                return await _context.Users.Where(x=>x.Id==accObject.UserId).Select(x=>x.FirstName+" "+x.LastName)
                    .FirstOrDefaultAsync();
            }

            if (accObject.InsuranceId !=null)
            {
                return await _context.Insurances.Where(x=>x.Id == accObject.InsuranceId).Select(x=>x.Name)
                    .FirstOrDefaultAsync();
            }

            if (accObject.SupplementInsuranceId != null)
            {
                return await _context.SupplementaryInsurances.Where(x => x.Id == accObject.SupplementInsuranceId)
                    .Select(x => x.Title)
                    .FirstOrDefaultAsync();
            }

            if (accObject.BankId!=null)
            {
                return await _context.Banks.Where(x=>x.Id == accObject.BankId).Select(x=>x.Name)
                    .FirstOrDefaultAsync();
            }

            if (accObject.AdministrativeCostId != null)
            {
                return await _context.AdministrativeCosts
                    .Where(x => x.Id == accObject.AdministrativeCostId).Select(x => x.Title)
                    .FirstOrDefaultAsync();
            }

            return string.Empty;
        }

        /// <summary>
        /// Lists the ids of the current center's accounting objects of one category, each chosen by
        /// which navigation is present. A type without a case here returns an empty list.
        /// </summary>
        private async Task<List<int>> GetAccountingObjectIdsByTypeAsync(AccountingObjectType type)
        {
            var centerInfo=_centerService.GetCenterId();
            List<int> result = new List<int>();
            switch (type)
            {
                // Insurance objects are those whose Insurance navigation is non-null.
                case AccountingObjectType.Insurance:
                    result = await _context.AccountingObjects.Where(x => x.ClinicId == centerInfo.ClinicId &&
                                                                         x.OfficeId == centerInfo.OfficeId && x.Insurance != null)
                        .Select(x => x.AccountingObjectId).ToListAsync();
                    break;
                case AccountingObjectType.SupplementInsurance:
                    result = await _context.AccountingObjects.Where(x => x.ClinicId == centerInfo.ClinicId &&
                                                                         x.OfficeId == centerInfo.OfficeId && x.SupplementInsurance != null)
                        .Select(x => x.AccountingObjectId).ToListAsync();
                    break;
                // Doctor objects need a linked User who also appears as EmployeeId in at least one
                // EmployeeCenters row.
                case AccountingObjectType.Doctor:
                    result = await _context.AccountingObjects.Where(x => x.ClinicId == centerInfo.ClinicId &&
                                                                         x.OfficeId == centerInfo.OfficeId 
                                                                         && x.User != null
                                                                         && _context.EmployeeCenters.Count(y=>y.EmployeeId==x.UserId)>0)
                        .Select(x => x.AccountingObjectId).ToListAsync();
                    break;
                // Employee objects use the same two conditions, a linked User with an
                // EmployeeCenters row, with the subquery applied as a separate Where.
                case AccountingObjectType.Employee:
                    result = await _context.AccountingObjects.Where(x => x.ClinicId == centerInfo.ClinicId &&
                                                                         x.OfficeId == centerInfo.OfficeId
                                                                         && x.User != null).Where(x=>_context.EmployeeCenters.Count(y=>y.EmployeeId==x.UserId)>0)
                        .Select(x => x.AccountingObjectId).ToListAsync();
                    break;
            }
            return result;
        }
        /// <summary>
        /// The report methods from here on all follow the same pattern: attach the token, forward
        /// the request, and return the API's model unchanged. Some of them check for a null request
        /// first.
        /// </summary>
        public async Task<AccountingBrowseAccountReportModel.Response> BrowseAccountAsync(
            AccountingBrowseAccountReportModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await SetAccessToken(request);
            var response=await _accountingApi.BrowseAccountAsync(request);
            return response;
        }

        /// <summary>
        /// There is no null check here; the paged result comes straight from the API.
        /// </summary>
        public async Task<PagedList<AccountingGetNewsPaperReportModel.Response>> GetNewsPaperAsync(
            AccountingGetNewsPaperReportModel.Request request)
        {
            await SetAccessToken(request);
            var response = await _accountingApi.GetNewsPaperAsync(request);
            return response;
        }

        /// <summary>
        /// There is no null check; the paged ledger comes directly from the API call.
        /// </summary>
        public async Task<PagedList<AccountingGeneralLedger.Response>> GetGeneralLedgerAsync(
            AccountingGeneralLedger.Request request)
        {
            await SetAccessToken(request);
            return await _accountingApi.GetGeneralLedgerAsync(request);
        }

        public async Task<AccountingGetBalanceDetailsSheetReportModel.Response> GetBalanceDetailSheetAsync(
            AccountingGetBalanceDetailsSheetReportModel.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await SetAccessToken(request);
            var response = await _accountingApi.GetBalanceDetailSheetAsync(request);
            return response;
        }

        public async Task<AccountingGetFourColumnsBalanceDetailsSheet.Response> GetFourColumnsBalanceDetailsSheetAsync(
            AccountingGetFourColumnsBalanceDetailsSheet.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await SetAccessToken(request);
            var response = await _accountingApi.GetFourColumnsBalanceDetailsSheetAsync(request);
            return response;
        }

        public async Task<AccountingGetTwoColumnsBalanceDetailsSheet.Response> GetTwoColumnsBalanceDetailsSheetAsync(
            AccountingGetTwoColumnsBalanceDetailsSheet.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await SetAccessToken(request);
            return await _accountingApi.GetTwoColumnsBalanceDetailsSheetAsync(request);
        }

        public async Task<AccountingGetProfitAndLossStatement.Response> GetProfitAndLossStatementAsync(
            AccountingGetProfitAndLossStatement.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await SetAccessToken(request); 
            return await _accountingApi.GetProfitAndLossStatementAsync(request);
        }

        /// <summary>
        /// Returns the paged account-book rows without any local changes.
        /// </summary>
        public async Task<PagedList<AccountingGetAccountBookReport.Response>>
            GetAccountBookAsync(AccountingGetAccountBookReport.Request request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            await this.SetAccessToken(request);
            return await _accountingApi.GetAccountBookAsync(request);
        }

        #region GeneralSetting FinancialYear
        
        /// <summary>
        /// Copies the fields one by one into the API model. The clinic and office come from the
        /// request, not from the current center service.
        /// </summary>
        public async Task<AccountingFinancialYearCreateModel.Response> CreateFinancialYearAsync(AddAccountingFinancialYearDto request)
        {
            var mainRequest = new AccountingFinancialYearCreateModel.Request
            {
                ClinicId = request.ClinicId,
                OfficeId = request.OfficeId,
                IsHalfYear = request.IsHalfYear,
                StartDate = request.StartDate,
                EndDate = request.EndDate
                
            };
            
            await this.SetAccessToken(mainRequest);
            return await _accountingApi.CreateFinancialYearAsync(mainRequest);
        }

        /// <summary>
        /// The DTO is mapped to the API update model, and then the token is set on the mapped
        /// model.
        /// </summary>
        public async Task UpdateFinancialYearAsync(UpdateAccountingFinancialYearDto request)
        {
            // استفاده از AutoMapper برای تبدیل مدل
            var mainRequest = _mapper.Map<AccountingFinancialYearUpdateModel.Request>(request);

            await SetAccessToken(mainRequest);
            await _accountingApi.UpdateFinancialYearAsync(mainRequest);
        }

        /// <summary>
        /// The request is forwarded with only the token added.
        /// </summary>
        public async Task DeleteFinancialYearAsync(AccountingFinancialYearDeleteModel.Request request)
        {
            await this.SetAccessToken(request);
            await _accountingApi.DeleteFinancialYearAsync(request);
        }

        /// <summary>
        /// Returns the list exactly as the API sends it.
        /// </summary>
        public async Task<List<AccountingFinancialYearGetModel.Response>> GetFinancialYearAsync(AccountingFinancialYearGetModel.Request request)
        {
            await this.SetAccessToken(request);
            return await _accountingApi.GetFinancialYearAsync(request);
        }

        // IAccountingFinancialYearService: the jobs above under the contract's names.
        async Task IAccountingFinancialYearService.AddAsync(AddAccountingFinancialYearDto request) => await CreateFinancialYearAsync(request);

        /// <summary>
        /// Returns the update task directly, so the caller awaits the same task.
        /// </summary>
        Task IAccountingFinancialYearService.UpdateAsync(UpdateAccountingFinancialYearDto request) => UpdateFinancialYearAsync(request);

        /// <summary>
        /// Builds a delete request with only Id set; DeleteFinancialYearAsync then adds the token.
        /// </summary>
        Task IAccountingFinancialYearService.DeleteAsync(int id) => DeleteFinancialYearAsync(new() { Id = id });

        /// <summary>
        /// The given center's years, read with that center's accounting token.
        /// </summary>
        async Task<IEnumerable<AccountingFinancialYearResponse>> IAccountingFinancialYearService.GetAsync(BaseCenterDto baseCenterDto)
        {
            // Uses a token fetched for the given center instead of SetAccessToken, so this can
            // read a center other than the current one. Page is fixed at 1, so only the first page
            // of years is returned and mapped.
            var request = new AccountingFinancialYearGetModel.Request { AccessToken = (await _accountingTokenService.GetTokenAsync(baseCenterDto)).Token, Page = 1 };
            return _mapper.Map<IEnumerable<AccountingFinancialYearResponse>>(await _accountingApi.GetFinancialYearAsync(request));
        }

        /// <summary>
        /// Returns the string the API gives back for the close operation.
        /// </summary>
        public async Task<string> CloseFinancialYearAsync(AccountingCloseFinancialYearModel.Request request)
        {
            await SetAccessToken(request);
            return await _accountingApi.CloseFinancialYearAsync(request);
        }
        
        #endregion
       
    }
}
