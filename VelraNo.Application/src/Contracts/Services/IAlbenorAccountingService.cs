/*
 * Declares one contract for ledger, stock, material and sales-invoice work, grouped into regions.
 * Callers pass either application request DTOs or the nested Request classes of Accounting...Model
 * types. They get back nested Response classes, PagedList or List results, plain integers or
 * decimals, or a MemoryStream for Excel exports. Every Add member returns a value, while every
 * Update...Async and every Delete member returns a bare Task, whose only outcome is completion or
 * a fault. Warehouse transfers, warehouse releases and sale factors are linked to account
 * documents only through the integer ids passed to their Create...AccountDocumentAsync and
 * Delete...AccountDocumentAsync pairs.
 */
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.AccountingFinancialYear;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.MaterialGroup;
using VelraNo.Application.DTOs.Requests.MaterialCustomCode;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Requests.MaterialUnitType;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.WareHouse;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Requests.WareHouseRotation;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.AccountDocument;
using VelraNo.Application.DTOs.Responses.WareHouse;
using VelraNo.Application.DTOs.Responses.WareHouseRelease;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialCustomCodes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;
using VelraNo.Application.Helpers;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using Microsoft.AspNetCore.Mvc.Routing;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.DTOs.Requests.SaleFactors;

namespace VelraNo.Application.Contracts.Services
{
    /// <summary>
    /// Covers ledger, stock and sales operations in one contract. Every member is asynchronous
    /// except GetMoneyTransferTypes and GetAccountingActions. No member takes a CancellationToken,
    /// so callers cannot cancel an in-flight call through this interface. Requests come in two
    /// shapes: application DTOs, and the nested Request types of the Accounting...Model classes
    /// from the ExternalServices.AlbenorAccounting.DTOs namespaces. Several operations are
    /// overloaded to accept either shape.
    /// </summary>
    public interface IAlbenorAccountingService
    {

        #region AccountDocument Service Base

        /// <summary>
        /// This is the only document creation that takes an application DTO rather than a Request
        /// model. Its Task&lt;int&gt; result is all the caller gets back, since the update and
        /// delete that follow resolve to no value.
        /// </summary>
        public Task<int> AddAccountDocumentAsync(AddAccountDocumentDto request);
        public Task UpdateAccountDocumentAsync(AccountingUpdateAccountDocumentModel.Request request);
        public Task DeleteAccountDocumentAsync(AccountingDeleteAccountDocumentModel.Request request);
        /// <summary>
        /// These three lookups return IEnumerable&lt;SelectListResponseDto&gt; rather than a List,
        /// so a caller that needs a count, indexing or several passes should materialize the result
        /// once.
        /// </summary>
        public Task<IEnumerable<SelectListResponseDto>> GetAccountDocumentTypes(AccountingGetAccountDocumentTypeModel.Request request);
        public Task<IEnumerable<SelectListResponseDto>> GetAccountDocumentStatuses(AccountingGetAccountDocumentStatusModel.Request request);
        public Task<IEnumerable<SelectListResponseDto>> GetTransactionTypes(AccountingGetTransactionTypeModel.Request request);
        /// <summary>
        /// It has the same request and result types as GetDocumentAsync below, so swapping one call
        /// for the other still compiles. Choose between them by the query you need, not by
        /// signature.
        /// </summary>
        public Task<PagedList<GetAccountingDocumentResponse>> GetAccountingDocuments(AccountingGetAccountDocumentsModel.Request request);
        /// <summary>The documents of a reception, purchase factor or sale factor given by its custom id.</summary>
        public Task<PagedList<GetAccountingDocumentResponse>> GetDocumentAsync(AccountingGetAccountDocumentsModel.Request request);
        /// <summary>
        /// A single document comes back as GetAccountDocumentByIdResponse, a different shape from
        /// the GetAccountingDocumentResponse rows in the paged queries above. Code that handles
        /// both must map them separately.
        /// </summary>
        public Task<GetAccountDocumentByIdResponse> GetAccountDocumentByIdAsync(AccountingGetAccountDocumentByIdModel.Request request);
        /// <summary>
        /// Revoking has its own request type, apart from DeleteAccountDocumentAsync. The two
        /// operations cannot be swapped by passing the other's request.
        /// </summary>
        public Task RevokeAccountingDocumentAsync(AccountingRevokeAccountDocumentModel.Request request);

        #endregion

        #region SubsidiaryAccount Service

        /// <summary>
        /// Only creation returns a Response. Update and delete give nothing back, so any generated
        /// values must be read from the Response returned here.
        /// </summary>
        public Task<AccountingCreateSubsidiaryAccount.Response> CreateSubsidiaryAccountAsync(AccountingCreateSubsidiaryAccount.Request request);
        public Task UpdateSubsidiaryAccountAsync(AccountingUpdateSubsidiaryAccount.Request request);
        public Task DeleteSubsidiaryAccountAsync(AccountingDeleteSubsidiaryAccount.Request request);

        #endregion

        #region SubsidiaryAccount  : Generate Account Transaction

        /// <summary>
        /// Adding an accounting object returns a Response model, while its update and delete take
        /// the separately named AccountingUpdateAccountingObject and
        /// AccountingDeleteAccountingObject request types.
        /// </summary>
        public Task<AccountingAddAccountingObjectModel.Response> AddAccountingObjectAsync(AccountingAddAccountingObjectModel.Request request);
        public Task UpdateAccountingObjectAsync(AccountingUpdateAccountingObject.Request request);
        public Task DeleteAccountingObjectAsync(AccountingDeleteAccountingObject.Request request);
        /// <summary>
        /// This is the only member returning ValueTask&lt;bool&gt;. Await it exactly once, and
        /// don't read its result before it completes, because a ValueTask must not be consumed
        /// twice.
        /// </summary>
        public ValueTask<bool> AddAccountingObjectForAccountDocumentCreationAsync(AddReceptionAccountingObjectDto request);
        /// <summary>
        /// It takes the same AddReceptionAccountingObjectDto as the member above but returns a
        /// GetAccountingObjectForReceptionResponse. One request object can therefore feed both
        /// calls.
        /// </summary>
        public Task<GetAccountingObjectForReceptionResponse> GetAccountingObjectForAccountDocumentAsync(AddReceptionAccountingObjectDto request);

        #endregion

        #region SubsidiaryAccount  : View Transactions

        /// <summary>
        /// The tree comes back as a plain List with no paging, so the whole result arrives in one
        /// response.
        /// </summary>
        public Task<List<AccountingGetAccountTreeModel.Response>> GetAccountsTreeAsync(AccountingGetAccountTreeModel.Request request);
        /// <summary>
        /// It shares GetAccountingObjectsDto with GetAccountingObjectsListAsync below. This one
        /// wraps the rows in a PagedList; the other returns a List of the same Response type.
        /// </summary>
        public Task<PagedList<AccountingGetAccountingObjectsModel.Response>> GetAccountingObjectsAsync(GetAccountingObjectsDto request);

        /// <summary>
        /// This is the unpaged twin of GetAccountingObjectsAsync, with the same filter DTO and
        /// element type.
        /// </summary>
        public Task<List<AccountingGetAccountingObjectsModel.Response>> GetAccountingObjectsListAsync(GetAccountingObjectsDto request);
        /// <summary>
        /// GetTransactionsExportToExcelAsync takes the same GetCenterTransactionRequestDto. One
        /// filter object can drive both the paged view and the Excel export.
        /// </summary>
        public Task<PagedList<GetCenterTransactionsResponse>> GetTransactionsAsync(GetCenterTransactionRequestDto request);
        /// <summary>
        /// The balance is read through its own Request/Response pair, apart from the object
        /// listings above.
        /// </summary>
        public Task<AccountingGetAccountingObjectBalanceModel.Response> GetAccountingObjectBalanceAsync(AccountingGetAccountingObjectBalanceModel.Request request);
        /// <summary>
        /// It resolves to an int, like AddAccountDocumentByReceiptAndPayment below, and both take
        /// the same ReceiptAndPaymentRequestDto.
        /// </summary>
        public Task<int> ReceiptAndPaymentAsync(ReceiptAndPaymentRequestDto request);
        /// <summary>A final two-line voucher between a bank and a person; a receipt credits the person's wallet.</summary>
        public Task<int> AddAccountDocumentByReceiptAndPayment(ReceiptAndPaymentRequestDto request);
        /// <summary>The accounting-object ids of the current center that belong to the given kind of party.</summary>
        public Task<List<int>> GetAccountingObjectListByTypeAsync(AccountingObjectType type);
        #endregion

        #region Reports

        /// <summary>
        /// Browsing returns a single Response object rather than a list or page.
        /// </summary>
        public Task<AccountingBrowseAccountReportModel.Response> BrowseAccountAsync(AccountingBrowseAccountReportModel.Request request);

        /// <summary>
        /// روزنامه
        /// </summary>
        public Task<PagedList<AccountingGetNewsPaperReportModel.Response>> GetNewsPaperAsync(AccountingGetNewsPaperReportModel.Request request);
        /// <summary>
        /// Here the balance sheet returns one Response object. The four- and two-column variants
        /// under General Account Service use their own request and response types.
        /// </summary>
        public Task<AccountingGetBalanceDetailsSheetReportModel.Response> GetBalanceDetailSheetAsync(AccountingGetBalanceDetailsSheetReportModel.Request request);
        #endregion


        #region Financial year Service

        /// <summary>
        /// Creation and update take application DTOs, while delete and read take Request models.
        /// Callers need both kinds of type for one year's lifecycle.
        /// </summary>
        public Task<AccountingFinancialYearCreateModel.Response> CreateFinancialYearAsync(AddAccountingFinancialYearDto request);
        public Task UpdateFinancialYearAsync(UpdateAccountingFinancialYearDto request);
        public Task DeleteFinancialYearAsync(AccountingFinancialYearDeleteModel.Request request);
        /// <summary>
        /// Years come back as an unpaged List.
        /// </summary>
        public Task<List<AccountingFinancialYearGetModel.Response>> GetFinancialYearAsync(AccountingFinancialYearGetModel.Request request);
        /// <summary>
        /// Both document builders here take application DTOs and resolve to an int, as
        /// AddAccountDocumentAsync does.
        /// </summary>
        public Task<int> CreateAdministrativeCostAccountDocumentAsync(CreateAdministrativeCostAccountDocumentRequestDto request);
        public Task<int> CreateMoneyTransferAccountDocumentAsync(CreateMoneyTransferAccountDocumentRequestDto request);
        /// <summary>
        /// This call is synchronous. Its items are SelectListItemDto, not the SelectListResponseDto
        /// used by the document-type lookups, so the two kinds of list cannot share a binding type.
        /// </summary>
        public IEnumerable<SelectListItemDto> GetMoneyTransferTypes();
        /// <summary>
        /// Installments follow the common pattern: a Response on create, bare Tasks on update and
        /// delete, and a PagedList on read.
        /// </summary>
        public Task<AccountingCreateInstallmentModel.Response> CreateInstallmentAsync(AccountingCreateInstallmentModel.Request request);
        public Task UpdateInstallmentAsync(AccountingUpdateInstallmentModel.Request request);
        public Task DeleteInstallmentAsync(AccountingDeleteInstallmentModel.Request request);
        public Task<PagedList<AccountingGetInstallmentModel.Response>> GetInstallmentsAsync(AccountingGetInstallmentModel.Request request);
        /// <summary>
        /// Checks follow the same pattern as installments, each with its own Request/Response pair.
        /// </summary>
        public Task<AccountingCreateCheckModel.Response> CreateCheckAsync(AccountingCreateCheckModel.Request request);
        public Task UpdateCheckAsync(AccountingUpdateCheckModel.Request request);
        public Task DeleteCheckAsync(AccountingDeleteCheckModel.Request request);
        public Task<PagedList<AccountingGetCheckModel.Response>> GetChecksAsync(AccountingGetCheckModel.Request request);

        #endregion

        #region Accounting Person Service

        /// <summary>
        /// Persons follow the same create/update/delete/paged-read pattern, plus a single read by
        /// id.
        /// </summary>
        public Task<AccountingCreateAccountingPerson.Response> CreateAccountingPersonAsync(AccountingCreateAccountingPerson.Request request);
        public Task UpdateAccountingPersonAsync(AccountingUpdateAccountingPerson.Request request);
        public Task DeleteAccountingPersonAsync(AccountingDeleteAccountingPerson.Request request);
        public Task<PagedList<AccountingGetAccountingPersons.Response>> GetAccountingPersonsAsync(AccountingGetAccountingPersons.Request request);
        public Task<AccountingGetAccountingPersonById.Response> GetAccountingPersonByIdAsync(AccountingGetAccountingPersonById.Request request);
        /// <summary>
        /// These two type lookups take no parameters and return full Lists.
        /// </summary>
        public Task<List<AccountingGetAccountingPersonBaseType.Response>> GetGetAccountingPersonBaseTypesAsync();
        public Task<List<AccountingGetAccountingPersonSubType.Response>> GetGetAccountingPersonSubTypesAsync();

        #endregion

        #region General Account Service

        /// <summary>
        /// General accounts are created, updated and deleted through their own request types, with
        /// the ledger read back as a PagedList.
        /// </summary>
        public Task<AccountingCreateGeneralAccount.Response> CreateGeneralAccountAsync(AccountingCreateGeneralAccount.Request request);
        public Task UpdateGeneralAccountAsync(AccountingUpdateGeneralAccount.Request request);
        public Task DeleteGeneralAccountAsync(AccountingDeleteGeneralAccount.Request request);
        public Task<PagedList<AccountingGeneralLedger.Response>> GetGeneralLedgerAsync(AccountingGeneralLedger.Request request);
        /// <summary>
        /// It returns the same AccountingGetAccountingObjectsModel.Response element as the
        /// accounting-object listings, so results can be handled by the same code.
        /// </summary>
        public Task<List<AccountingGetAccountingObjectsModel.Response>> GetFinancialMismatchAccountsAsync(SearchAccountingFinancialMismatchRequestDto searchPatient);
        /// <summary>
        /// These two lookups take no arguments and return full Lists.
        /// </summary>
        public Task<List<AccountingGetGeneralAccountGroupType.Response>> GetGeneralAccountGroupTypes();
        public Task<List<AccountingGetAccountTypes.Response>> GetAccountTypes();
        /// <summary>
        /// The four-column and two-column sheets each have their own Request/Response pair, apart
        /// from GetBalanceDetailSheetAsync.
        /// </summary>
        public Task<AccountingGetFourColumnsBalanceDetailsSheet.Response> GetFourColumnsBalanceDetailsSheetAsync(AccountingGetFourColumnsBalanceDetailsSheet.Request request);
        public Task<AccountingGetTwoColumnsBalanceDetailsSheet.Response> GetTwoColumnsBalanceDetailsSheetAsync(AccountingGetTwoColumnsBalanceDetailsSheet.Request request);
        public Task<AccountingGetProfitAndLossStatement.Response> GetProfitAndLossStatementAsync(AccountingGetProfitAndLossStatement.Request request);
        /// <summary>
        /// It takes no arguments and returns every check status in one List.
        /// </summary>
        public Task<List<AccountingGetCheckStatusModel.Response>> GetCheckStatusAsync();
        public Task<PagedList<AccountingGetAccountBookReport.Response>> GetAccountBookAsync(AccountingGetAccountBookReport.Request request);
        /// <summary>
        /// Paying an installment returns a Response, unlike UpdateInstallmentAsync, which returns
        /// nothing.
        /// </summary>
        public Task<AccountingPayInstallmentModel.Response> PayInstallmentAsync(AccountingPayInstallmentModel.Request request);
        public Task<List<AccountingGetWidelyUsedAccountingObjectsModel.Response>> GetWidelyUsedAccountingObjectsAsync(AccountingGetWidelyUsedAccountingObjectsModel.Request request);
        
        #endregion

        #region General Account Group Service

        /// <summary>
        /// General account groups have create, update and delete only. This region has no read
        /// member.
        /// </summary>
        public Task<AccountingCreateGeneralAccountGroupModel.Response> CreateGeneralAccountGroupAsync(AccountingCreateGeneralAccountGroupModel.Request request);
        public Task UpdateGeneralAccountGroupAsync(AccountingUpdateGeneralAccountGroupModel.Request request);
        public Task DeleteGeneralAccountGroupAsync(AccountingDeleteGeneralAccountGroupModel.Request request);

        #endregion

        #region ManageAccountingObjectGeneration Service

        /// <summary>
        /// It has the same signature as GetNoneAccObject, so the choice between them rests on the
        /// method, not on the argument.
        /// </summary>
        public Task<List<NoneGeneratedAccObjectResponseDto>> GetNoneGeneratedAccountingObjectsAsync(AccountingObjectType accType);
        /// <summary>The entities of the type without an accounting object, after dropping local links the server no longer has.</summary>
        public Task<List<NoneGeneratedAccObjectResponseDto>> GetNoneAccObject(AccountingObjectType accType);

        /// <summary>
        /// This resolves to no value, so callers cannot tell from the result which entities got
        /// objects. They would have to call one of the two queries above again.
        /// </summary>
        public Task CreateNoneGeneratedAccountingObjectsAsync(
            CreateNoneGeneratedAccountingObjectRequestDto request);

        #endregion


        #region Accounting Service

        /// <summary>
        /// Latest-document info has its own Request/Response pair.
        /// </summary>
        public Task<AccountingGetLatestAccountDocumentInfoModel.Response> GetLatestAccountDocumentInfoAsync(AccountingGetLatestAccountDocumentInfoModel.Request request);
        public Task<int> CreateIncomeAccountDocumentAsync(CreateIncomeAccountDocumentDto request);
        /// <summary>
        /// It takes no arguments and returns the token as a plain string. Don't log or store the
        /// value in the clear.
        /// </summary>
        public Task<string> GetAccessTokenAsync();
        /// <summary>
        /// Despite its name, updating the ledger takes a Create...Model request. The get and delete
        /// beside it use their own request types.
        /// </summary>
        public Task UpdateSubsidiaryAccountLedgerAsync(AccountingCreateSubsidiaryAccountLedgerModel.Request request);
        public Task<List<AccountingGetSubsidiaryAccountLedgerModel.Response>> GetSubsidiaryAccountLedgerAsync(AccountingGetSubsidiaryAccountLedgerModel.Request request);
        public Task DeleteSubsidiaryAccountLedgerAsync(AccountingDeleteSubsidiaryAccountLedgerModel.Request request);
        /// <summary>
        /// The workbook is returned as a MemoryStream built from the same filter as
        /// GetTransactionsAsync. The caller owns the stream and should dispose it.
        /// </summary>
        public Task<MemoryStream> GetTransactionsExportToExcelAsync(GetCenterTransactionRequestDto request);
        /// <summary>
        /// Closing a year resolves to a string, not a Response model.
        /// </summary>
        public Task<string> CloseFinancialYearAsync(AccountingCloseFinancialYearModel.Request request);
        public Task ReorderAccountDocumentAsync(AccountingReOrderAccountDocumentModel.Request request);
        public Task UpdateTaxInfoAsync(AccountingUpdateTaxInfoModel.Request request);
        /// <summary>
        /// This is the only member taking a SendTaxInvoiceRequest, and it returns no value.
        /// </summary>
        public Task SendTaxInvoicesAsync(SendTaxInvoiceRequest request);
        /// <summary>
        /// Future and overdue installments each come back as unpaged Lists through their own
        /// request types.
        /// </summary>
        public Task<List<AccountingGetFeatureInstallmentModel.Response>> GetFeatureInstallmentsAsync(AccountingGetFeatureInstallmentModel.Request request);
        public Task<List<AccountingGetOverdoueInstallmentModel.Response>> GetOverdueInstallmentsAsync(AccountingGetOverdoueInstallmentModel.Request request);
        /// <summary>
        /// Like GetMoneyTransferTypes, this is synchronous and returns SelectListItemDto items.
        /// </summary>
        public IEnumerable<SelectListItemDto> GetAccountingActions();

        #endregion


        #region TaxInfo Service
        /// <summary>
        /// It takes no arguments and returns one Response object.
        /// </summary>
        public Task<AccountingGetTaxInfoModel.Response> GetTaxInfoAsync();

        #endregion


        #region Warehouse Service

        /// <summary>
        /// Add and update take application DTOs, while delete and get-by-id take only the integer
        /// id.
        /// </summary>
        public Task<AccountingAddWareHouseModel.Response> AddWareHouseAsync(CreateWareHouseDto request);
        public Task UpdateWareHouseAsync(EditWareHouseDto request);
        public Task DeleteWareHouseAsync(int id);
        public Task<AccountingGetWareHouseByIdModel.Response> GetWareHouseByIdAsync(int id);
        /// <summary>
        /// The list takes a GetWareHouseParams filter and returns a PagedList. The transfer,
        /// rotation and release lists below return plain Lists.
        /// </summary>
        public Task<PagedList<AccountingGetWareHousesModel.Response>> GetWareHousesAsync(GetWareHouseParams request);
        /// <summary>
        /// Inventory is returned as a decimal, so fractional quantities are kept. The by-department
        /// variant uses its own request type.
        /// </summary>
        public Task<decimal> GetWareHouseInventoryByWareHouse(AccountingGetWareHouseInventoryByWareHouseModel.Request request);
        public Task<decimal> GetWareHouseInventoryInquiryByDepartment(AccountingGetWareHouseInventoryByDepartmentModel.Request request);
        /// <summary>
        /// It takes a BaseCenterDto and returns an IEnumerable, which should be materialized before
        /// it is enumerated more than once.
        /// </summary>
        public Task<IEnumerable<MaterialsReachedOrderLimitResponse>> MaterialsReachedOrderLimitAsync(BaseCenterDto baseCenterDto);
        #endregion

        #region WareHouseTransfer Service

        /// <summary>
        /// Add and update take DTOs, while delete and get-by-id take Request models.
        /// </summary>
        public Task<AccountingAddWareHouseTransferModel.Response> AddWareHouseTransferAsync(AddWarehouseTransferDto request);
        public Task UpdateWareHouseTransferAsync(UpdateWarehouseTransferDto request);
        public Task DeleteWareHouseTransferAsync(AccountingDeleteWareHouseTransferModel.Request request);
        public Task<AccountingGetWareHouseTransferByIdModel.Response> GetWareHouseTransferByIdAsync(AccountingGetWareHouseTransferByIdModel.Request request);
        /// <summary>
        /// The list and the Excel export share GetWareHouseTransferParams. The export's
        /// MemoryStream is owned and disposed by the caller.
        /// </summary>
        public Task<List<AccountingGetWareHouseTransfersModel.Response>> GetWareHouseTransfersAsync(GetWareHouseTransferParams request);
        public Task<MemoryStream> ExportWareHouseTransferToExcelAsync(GetWareHouseTransferParams request);
        /// <summary>
        /// Given only the transfer's integer id, it resolves to no value, so there is no generated
        /// document id to keep.
        /// </summary>
        public Task CreateWareHouseTransferAccountDocumentAsync(int wareHouseTransferId);
        public Task DeleteWareHouseTransferAccountDocumentAsync(int wareHouseTransferId);
        #endregion

        #region WareHouseRotation Service

        /// <summary>
        /// Adding a rotation takes a DTO and returns a Response model.
        /// </summary>
        public Task<AccountingAddWareHouseRotationModel.Response> AddWareHouseRotationAsync(CreateWareHouseRotationDto request);
        /// <summary>
        /// These two overloads are chosen by the argument's static type. A bare null literal
        /// matches both reference parameters, so UpdateWareHouseRotationAsync(null) fails to
        /// compile as ambiguous.
        /// </summary>
        public Task UpdateWareHouseRotationAsync(AccountingUpdateWareHouseRotationModel.Request request);
        public Task UpdateWareHouseRotationAsync(UpdateWareHouseRotationDto request);
        public Task DeleteWareHouseRotationAsync(AccountingDeleteWareHouseRotationModel.Request request);
        public Task<AccountingGetWareHouseRotationByIdModel.Response> GetWareHouseRotationByIdAsync(AccountingGetWareHouseRotationByIdModel.Request request);
        /// <summary>
        /// The list and the Excel export share GetWarehouseRotationParams.
        /// </summary>
        public Task<List<AccountingGetWareHouseRotationsModel.Response>> GetWareHouseRotationsAsync(GetWarehouseRotationParams request);
        public Task<MemoryStream> ExportWareHouseRotationToExcelAsync(GetWarehouseRotationParams request);

        #endregion

        #region WareHouseRelease Service

        /// <summary>
        /// Adding a release takes a DTO and returns a Response model.
        /// </summary>
        public Task<AccountingAddWareHouseReleaseModel.Response> AddWareHouseReleaseAsync(AddWareHouseReleaseDto request);
        /// <summary>
        /// Overloaded the same way as the rotation update: the static argument type picks the
        /// overload, and an untyped null is ambiguous.
        /// </summary>
        public Task UpdateWareHouseReleaseAsync(AccountingUpdateWareHouseReleaseModel.Request request);
        public Task UpdateWareHouseReleaseAsync(UpdateWareHouseReleaseDto request);
        public Task DeleteWareHouseReleaseAsync(AccountingDeleteWareHouseReleaseModel.Request request);
        /// <summary>
        /// The list and the Excel export share GetWareHouseReleaseParams.
        /// </summary>
        public Task<List<AccountingGetWareHouseReleasesModel.Response>> GetWareHouseReleasesAsync(GetWareHouseReleaseParams request);
        public Task<MemoryStream> ExportWareHouseReleasesToExcelAsync(GetWareHouseReleaseParams request);

        public Task<AccountingGetWareHouseReleaseByIdModel.Response> GetWareHouseReleaseByIdAsync(
            AccountingGetWareHouseReleaseByIdModel.Request request);

        /// <summary>
        /// These take one integer id and resolve to no value, matching the transfer and sale-factor
        /// document pairs.
        /// </summary>
        public Task CreateWareHouseReleaseAccountDocumentAsync(int wareHouseTransferId);
        public Task DeleteWareHouseReleaseAccountDocumentAsync(int wareHouseTransferId);
        #endregion

        #region Material Service
        /// <summary>
        /// Add and update take DTOs, while delete and get-by-id take Request models.
        /// </summary>
        public Task<AccountingAddMaterialModel.Response> AddMaterialAsync(CreateMaterialDto request);
        public Task UpdateMaterialAsync(EditMaterialDto request);
        public Task DeleteMaterialAsync(AccountingDeleteMaterialModel.Request request);
        public Task<List<AccountingGetMaterialsModel.Response>> GetMaterialsAsync(AccountingGetMaterialsModel.Request request);
        /// <summary>
        /// Both overloads return the same element type. One takes the generic materials Request and
        /// the other takes GetWareHouseMaterialsParams, which is also the Excel export's filter.
        /// </summary>
        public Task<List<AccountingGetMaterialsModel.Response>> GetWarehouseMaterialsAsync(AccountingGetMaterialsModel.Request request);
        public Task<List<AccountingGetMaterialsModel.Response>> GetWarehouseMaterialsAsync(GetWareHouseMaterialsParams request);
        public Task<MemoryStream> ExportWareHousematerialsToExcelAsync(GetWareHouseMaterialsParams request);
        /// <summary>
        /// Like the warehouse listing, this is overloaded on a generic Request versus
        /// GetDepartmentMaterialsParams, with the same element type.
        /// </summary>
        public Task<List<AccountingGetMaterialsModel.Response>> GetDepartmentMaterialsAsync(AccountingGetMaterialsModel.Request request);
        public Task<List<AccountingGetMaterialsModel.Response>> GetDepartmentMaterialsAsync(GetDepartmentMaterialsParams request);
        public Task<List<AccountingGetMaterialsModel.Response>> GetWareHouseMaterialsSelectList(AccountingGetMaterialsModel.Request request);
        public Task<AccountingGetMaterialByIdModel.Response> GetMaterialByIdAsync(AccountingGetMaterialByIdModel.Request request);
        /// <summary>
        /// Unlike every Update...Async member, this returns a List of Response models.
        /// </summary>
        public Task<List<AccountingUpdateOrderLimitModel.Response>> UpdateOrderLimit(UpdateCenterOrderLimit request);
        #endregion

        #region MaterialUnitType
        /// <summary>
        /// Add and update take request DTOs, while toggle, delete and get-by-id take Request
        /// models.
        /// </summary>
        public Task<AccountingAddMaterialUnitTypeModel.Response> AddMaterialUnitTypeAsync(CreateMaterialUnitTypeRequest request);
        public Task UpdateMaterialUnitTypeAsync(UpdateMaterialUnitTypeRequest request);
        public Task ToggleMaterialUnitTypeAsync(AccountingToggleMaterialUnitTypeModel.Request request);
        public Task DeleteMaterialUnitTypeAsync(AccountingDeleteMaterialUnitTypeModel.Request request);
        /// <summary>
        /// The parameterless overload and the one taking a Request return the same List element
        /// type.
        /// </summary>
        public Task<List<AccountingGetMaterialUnitTypesModel.Response>> GetMaterialUnitTypesAsync();
        public Task<List<AccountingGetMaterialUnitTypesModel.Response>> GetMaterialUnitTypesAsync(AccountingGetMaterialUnitTypesModel.Request request);
        public Task<AccountingGetMaterialUnitTypeModel.Response> GetMaterialUnitTypeByIdAsync(AccountingGetMaterialUnitTypeModel.Request request);
        #endregion

        #region MaterialGroup
        /// <summary>
        /// افزودن گروه مصالح
        /// </summary>
        public Task<AccountingAddMaterialGroupModel.Response> AddMaterialGroupAsync(AddMaterialGroupDto model);
        /// <summary>
        /// ویرایش گروه مصالح
        /// </summary>
        public Task UpdateMaterialGroupAsync(EditMaterialGroupDto request);
        /// <summary>
        /// دریافت اطلاعات یک گروه مصالح
        /// </summary>
        public Task<AccountingGetMaterialGroupByIdModel.Response> GetMaterialGroupByIdAsync(int id);
        /// <summary>
        /// حذف گروه مصالح
        /// </summary>
        public Task DeleteMaterialGroupAsync(AccountingDeleteMaterialGroupModel.Request request);
        /// <summary>
        /// دریافت لیست گروه های مصالح
        /// </summary>
        public Task<List<AccountingGetMaterialGroupsModel.Response>> GetMaterialGroupsAsync(AccountingGetMaterialGroupsModel.Request request);
        #endregion

        #region Additional Codes Service

        /// <summary>
        /// Add and update are each offered with a DTO or a Request model. The static argument type
        /// chooses the overload.
        /// </summary>
        public Task<AccountingAddMaterialCustomCodeModel.Response> AddMaterialCustomCodeAsync(AddMaterialCustomCodeDto request);
        /// <summary>
        /// It takes the same AddMaterialCustomCodeDto as AddMaterialCustomCodeAsync.
        /// </summary>
        public Task<AccountingAddMaterialModel.Response> MakeInactiveMaterialCustomCode(AddMaterialCustomCodeDto model);
        public Task UpdateMaterialCustomCodeAsync(AccountingUpdateMaterialCustomCodeModel.Request request);
        public Task UpdateMaterialCustomCodeAsync(UpdateMaterialCustomCodeDto request);
        public Task DeleteMaterialCustomCodeAsync(AccountingDeleteMaterialCustomCodeModel.Request request);
        public Task<AccountingGetMaterialCustomCodeModel.Response> GetMaterialCustomCodesByIdAsync(AccountingGetMaterialCustomCodeModel.Request request);
        public Task<List<AccountingGetMaterialCustomCodesModel.Response>> GetMaterialCustomCodesAsync(AccountingGetMaterialCustomCodesModel.Request request);

        #endregion

        #region Material Insurance Amount

        /// <summary>
        /// Add and update take DTOs, and get-by-id takes an integer. The list is overloaded on a
        /// Request model versus GetMaterialInsuranceAmountDto, with the same element type.
        /// </summary>
        public Task<AccountingAddMaterialInsuranceAmountModel.Response> AddMaterialInsuranceAmountAsync(AddMaterialInsuranceAmountDto model);
        public Task UpdateMaterialInsuranceAmountAsync(UpdateMaterialInsuranceAmountDto request);
        public Task<AccountingGetMaterialInsuranceAmountByIdModel.Response> GetMaterialInsuranceAmountByIdAsync(int id);
        public Task DeleteMaterialInsuranceAmountAsync(AccountingDeleteMaterialInsuranceAmountModel.Request request);
        public Task<List<AccountingGetMaterialInsuranceAmountsModel.Response>> GetMaterialInsuranceAmountsAsync(AccountingGetMaterialInsuranceAmountsModel.Request request);
        public Task<List<AccountingGetMaterialInsuranceAmountsModel.Response>> GetMaterialInsuranceAmountsAsync(GetMaterialInsuranceAmountDto request);
        #endregion

        #region Factor
        /// <summary>
        /// It takes an AddSaleFactorDto, while AddSaleFactor below takes the pharmacy
        /// BaseAddSaleFactorDto and a BusinessModule. Both return the same Response type.
        /// </summary>
        public Task<AccountingAddSaleFactorModel.Response> AddSaleFactorAsync(AddSaleFactorDto request);
        /// <summary>
        /// Posts a pharmacy's or a center's sale; with a refund, the earlier invoice is returned first
        /// and the sale posted again on the returned stock.
        /// </summary>
        public Task<AccountingAddSaleFactorModel.Response> AddSaleFactor(VelraNo.Application.DTOs.Requests.PharmacyFactor.BaseAddSaleFactorDto model, BusinessModule businessModule, VelraNo.Application.DTOs.Requests.PharmacyFactor.BaseAddSaleFactorDto? refundDto = null);
        /// <summary>
        /// A return is posted through its own ReturnSaleFactorDto and returns the same Response
        /// type as a sale.
        /// </summary>
        public Task<AccountingAddSaleFactorModel.Response> AddReturnSaleFactor(ReturnSaleFactorDto model);
        public Task UpdateSaleFactorAsync(EditSaleFactorDto editSaleFactorDto);
        /// <summary>
        /// The list and the Excel export share SearchFactorParams.
        /// </summary>
        public Task<List<AccountingGetSaleFactorsModel.Response>> GetSaleFactorsAsync(SearchFactorParams model);
        public Task<MemoryStream> ExportSaleFactorsToExcelAsync(SearchFactorParams model);
        public Task<AccountingGetSaleFactorByIdModel.Response> GetSaleFactorByIdAsync(int id);
        public Task DeleteSaleFactorAsync(int id);
        /// <summary>
        /// Calculation returns a CalculateFactorDetailsResponse and takes a separate DTO from
        /// AddSaleFactorAsync.
        /// </summary>
        public Task<CalculateFactorDetailsResponse> CalculateFactorDetailsAsync(CalculateFactorDetailsDto request);
        /// <summary>
        /// Given the factor's integer id, these resolve to no value, like the transfer and release
        /// document pairs.
        /// </summary>
        public Task CreateSaleFactorAccountDocumentAsync(int factorId);
        public Task DeleteSaleFactorAccountDocumentAsync(int factorId);
        #endregion


        #region Factor Reports 
        /// <summary>
        /// All three overviews take the same SalesOverviewRequest, so one filter can produce the
        /// customer, material and profit-and-loss views.
        /// </summary>
        public Task<SalesOverviewByCustomerResponse> SalesOverviewByCustomerAsync(SalesOverviewRequest request);
        public Task<SaleOverviewByMaterialResponse> SalesOverviewByMaterialAsync(SalesOverviewRequest request);
        /// <summary>
        /// سود و ضرر
        /// </summary>
        public Task<SaleOverviewByProfitAndLossResponse> SalesOverviewByProfitAndLossAsync(SalesOverviewRequest request);

        #endregion
        #region Sale and Purchase

        /// <summary>
        /// This takes a Request model and resolves to no value, so nothing about the document comes
        /// back to the caller.
        /// </summary>
        public Task SetAccountDocumentForSaleFactorAsync(AccountingSetAccountDocumentForSaleFactor.Request request);

        #endregion
    }
}
