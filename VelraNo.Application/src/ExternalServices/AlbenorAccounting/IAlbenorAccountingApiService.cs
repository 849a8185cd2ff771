/*
 * Declares, as one asynchronous interface, every call the application makes to the external
 * Albenor accounting side. The calls cover registration and login, accounts, documents, financial
 * years, installments and checks, persons, reports, warehouses, materials, sale factors and
 * receipts. Most methods take one request model and return a Task of that model's nested Response
 * type, or a bare Task when only completion is reported. Lookups come back as List, browsable
 * collections as PagedList from the services layer, and inventory figures as decimal. Being an
 * interface, it holds no state and enforces no call order; any such rules belong to the
 * implementation.
 */
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialBySignatures;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialCustomCodes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting;

/// <summary>
/// Contract only: each operation is paired with a request/response model from the DTOs namespaces
/// imported above, so changing a signature here means changing those models and every
/// implementation together.
/// </summary>
public interface IAlbenorAccountingApiService
{
    #region Register And Login

    /// <summary>
    /// Returns the service's response model for the registered center; nothing in this signature
    /// ties it to LoginAsync, so any ordering between the two is left to callers and the
    /// implementation.
    /// </summary>
    Task<AccountingRegisterCenterModel.Response> RegisterCenterAsync(AccountingRegisterCenterModel.Request request);

    /// <summary>
    /// The login response is the only output; the interface itself exposes no way to store or pass
    /// it to later calls.
    /// </summary>
    Task<AccountingLoginModel.Response> LoginAsync(AccountingLoginModel.Request request);

    #endregion

    #region Accounting Objects

    /// <summary>
    /// Only the add operation returns a response; the update and delete below return a bare Task,
    /// so a caller that needs the changed object afterwards must read it again, for example through
    /// GetAccountingObjectsAsync.
    /// </summary>
    Task<AccountingAddAccountingObjectModel.Response> AddAccountingObjectAsync(AccountingAddAccountingObjectModel.Request request);
    /// <summary>
    /// Completion of the task is the only result; no updated data flows back.
    /// </summary>
    Task UpdateAccountingObjectAsync(AccountingUpdateAccountingObject.Request request);
    Task DeleteAccountingObjectAsync(AccountingDeleteAccountingObject.Request request);
    #endregion

    #region  AccountDocument

    Task<AccountingAddAccountDocumentModel.Response> AddAccountDocumentAsync(AccountingAddAccountDocumentModel.Request request);
    /// <summary>
    /// Unlike the other updates in this area, this one returns a response model, so callers can
    /// read the document's state after the change without a separate fetch.
    /// </summary>
    Task<AccountingUpdateAccountDocumentModel.Response> UpdateAccountDocumentAsync(AccountingUpdateAccountDocumentModel.Request request);
    /// <summary>
    /// Revoking is a separate operation with its own request model, distinct from
    /// DeleteAccountDocumentAsync further down; the two are not interchangeable at the signature
    /// level.
    /// </summary>
    Task RevokeAccountDocumentAsync(AccountingRevokeAccountDocumentModel.Request request);

    #endregion

    #region AccountingDocumentType

    /// <summary>
    /// The lookup methods in this region return plain Lists rather than PagedList, so each call
    /// yields the whole set the service sends back.
    /// </summary>
    Task<List<AccountingGetAccountDocumentTypeModel.Response>> GetAccountDocumentTypesAsync(AccountingGetAccountDocumentTypeModel.Request request);
    Task<List<AccountingGetAccountDocumentStatusModel.Response>> GetAccountDocumentStatusAsync(AccountingGetAccountDocumentStatusModel.Request request);
    /// <summary>
    /// Still awaitable like its neighbours, though the name has no Async suffix.
    /// </summary>
    Task<List<AccountingGetTransactionTypeModel.Response>> GetTransactionTypes(AccountingGetTransactionTypeModel.Request request);
    #endregion

    #region AccountingDocumentGet

    /// <summary>
    /// The method takes nothing besides the request model, so any page number, page size or filter
    /// has to travel inside that model.
    /// </summary>
    Task<PagedList<AccountingGetAccountDocumentsModel.Response>> GetAccountDocumentsAsync(AccountingGetAccountDocumentsModel.Request request);
    /// <summary>
    /// Single-document read keyed by whatever identifier the request model carries; returns one
    /// response rather than a list.
    /// </summary>
    Task<AccountingGetAccountDocumentByIdModel.Response> GetAccountDocumentByIdAsync(AccountingGetAccountDocumentByIdModel.Request request);
    #endregion

    #region AccountingGeneralAccount

    Task<AccountingCreateGeneralAccount.Response> CreateGeneralAccountAsync(AccountingCreateGeneralAccount.Request request);
    Task UpdateGeneralAccountAsync(AccountingUpdateGeneralAccount.Request request);
    Task DeleteGeneralAccountAsync(AccountingDeleteGeneralAccount.Request request);

    #endregion AccountingGeneralAccount

    #region  AccountingSubsidiaryAccount

    /// <summary>
    /// Create and update both return response models here, while delete returns only completion.
    /// </summary>
    Task<AccountingCreateSubsidiaryAccount.Response> CreateSubsidiaryAccountAsync(AccountingCreateSubsidiaryAccount.Request request);
    Task<AccountingUpdateSubsidiaryAccount.Response> UpdateSubsidiaryAccountAsync(AccountingUpdateSubsidiaryAccount.Request request);
    Task DeleteSubsidiaryAccountAsync(AccountingDeleteSubsidiaryAccount.Request request);

    #endregion AccountingSubsidiaryAccount

    /// <summary>
    /// The tree is returned as a flat List of response items at this level; any nesting lives
    /// inside the response model.
    /// </summary>
    Task<List<AccountingGetAccountTreeModel.Response>> GetAccountsTreeAsync(AccountingGetAccountTreeModel.Request request);

    /// <summary>
    /// Shares both its request and response models with GetAccountingObjectsListAsync below; one
    /// wraps the items in a PagedList, the other in a plain List, so the same filter object can
    /// feed either.
    /// </summary>
    Task<PagedList<AccountingGetAccountingObjectsModel.Response>> GetAccountingObjectsAsync(AccountingGetAccountingObjectsModel.Request request);
    Task<List<AccountingGetAccountingObjectsModel.Response>> GetAccountingObjectsListAsync(AccountingGetAccountingObjectsModel.Request request);
    /// <summary>
    /// Callers that omit skipPagination pass false. With true the return type is still PagedList,
    /// so callers read the same shape either way.
    /// </summary>
    Task<PagedList<AccountingGetTransactionsModel.Response>> GetTransactionsAsync(AccountingGetTransactionsModel.Request request, bool skipPagination = false);

    /// <summary>
    /// Returns one balance response for the object named in the request, not a collection.
    /// </summary>
    Task<AccountingGetAccountingObjectBalanceModel.Response> GetAccountingObjectBalanceAsync(AccountingGetAccountingObjectBalanceModel.Request request);

    /// <summary>
    /// Deletion of a document, separate from RevokeAccountDocumentAsync above and using a different
    /// request model.
    /// </summary>
    Task DeleteAccountDocumentAsync(AccountingDeleteAccountDocumentModel.Request request);

    Task<AccountingBrowseAccountReportModel.Response> BrowseAccountAsync(AccountingBrowseAccountReportModel.Request request);
    /// <summary>
    /// The newspaper report is paged, while BrowseAccountAsync and GetBalanceDetailSheetAsync
    /// return a single response each.
    /// </summary>
    Task<PagedList<AccountingGetNewsPaperReportModel.Response>> GetNewsPaperAsync(AccountingGetNewsPaperReportModel.Request request);

    Task<AccountingGetBalanceDetailsSheetReportModel.Response> GetBalanceDetailSheetAsync(AccountingGetBalanceDetailsSheetReportModel.Request request);

    #region AccountingFinancialYear

    /// <summary>
    /// Financial-year operations: create returns a response, update and delete report only
    /// completion, and the read returns a List.
    /// </summary>
    Task<AccountingFinancialYearCreateModel.Response> CreateFinancialYearAsync(AccountingFinancialYearCreateModel.Request request);
    Task UpdateFinancialYearAsync(AccountingFinancialYearUpdateModel.Request request);
    Task DeleteFinancialYearAsync(AccountingFinancialYearDeleteModel.Request request);
    Task<List<AccountingFinancialYearGetModel.Response>> GetFinancialYearAsync(AccountingFinancialYearGetModel.Request request);

    #endregion
    #region AccountingInstallment

    /// <summary>
    /// Installments and checks share this region but use separate models; each has create, update,
    /// delete and a paged read.
    /// </summary>
    Task<AccountingCreateInstallmentModel.Response> CreateInstallmentAsync(AccountingCreateInstallmentModel.Request request);
    Task UpdateInstallmentAsync(AccountingUpdateInstallmentModel.Request request);
    Task DeleteInstallmentAsync(AccountingDeleteInstallmentModel.Request request);
    Task<PagedList<AccountingGetInstallmentModel.Response>> GetInstallmentsAsync(AccountingGetInstallmentModel.Request request);
    Task<AccountingCreateCheckModel.Response> CreateCheckAsync(AccountingCreateCheckModel.Request request);
    Task UpdateCheckAsync(AccountingUpdateCheckModel.Request request);
    Task DeleteCheckAsync(AccountingDeleteCheckModel.Request request);
    Task<PagedList<AccountingGetCheckModel.Response>> GetChecksAsync(AccountingGetCheckModel.Request request);
    /// <summary>
    /// Check statuses are a lookup list, not paged, and serve as reference data for the check
    /// operations above.
    /// </summary>
    Task<List<AccountingGetCheckStatusModel.Response>> GetCheckStatusAsync(AccountingGetCheckStatusModel.Request request);

    #endregion

    #region AccountingAccountingPerson

    /// <summary>
    /// Creating a person returns a response model; the update and delete that follow return a bare
    /// Task.
    /// </summary>
    Task<AccountingCreateAccountingPerson.Response> CreateAccountingPersonAsync(
        AccountingCreateAccountingPerson.Request request);

    Task UpdateAccountingPersonAsync(AccountingUpdateAccountingPerson.Request request);

    Task DeleteAccountingPersonAsync(AccountingDeleteAccountingPerson.Request request);

    /// <summary>
    /// Paged read of persons; GetAccountingPersonByIdAsync below returns a single record instead.
    /// </summary>
    Task<PagedList<AccountingGetAccountingPersons.Response>> GetAccountingPersonsAsync(
        AccountingGetAccountingPersons.Request request);

    Task<AccountingGetAccountingPersonById.Response> GetAccountingPersonByIdAsync(
        AccountingGetAccountingPersonById.Request request);
    /// <summary>
    /// Base-type and sub-type lookups return Lists; the method names are kept as they stand.
    /// </summary>
    Task<List<AccountingGetAccountingPersonBaseType.Response>> GetGetAccountingPersonBaseTypesAsync(AccountingGetAccountingPersonBaseType.Request request);
    Task<List<AccountingGetAccountingPersonSubType.Response>> GetGetAccountingPersonSubTypesAsync(AccountingGetAccountingPersonSubType.Request request);

    #endregion

    /// <summary>
    /// The general ledger is paged, while the account-type and group-type lookups below return
    /// Lists.
    /// </summary>
    Task<PagedList<AccountingGeneralLedger.Response>> GetGeneralLedgerAsync(AccountingGeneralLedger.Request request);
    Task<List<AccountingGetAccountTypes.Response>> GetAccountTypes(AccountingGetAccountTypes.Request request);
    Task<List<AccountingGetGeneralAccountGroupType.Response>> GetGeneralAccountGroupTypes(AccountingGetGeneralAccountGroupType.Request request);


    #region AccountingReports

    /// <summary>
    /// The report calls in this region are grouped by shape: the two balance sheets and the
    /// profit-and-loss statement return one response each, and only the account book is paged.
    /// </summary>
    Task<AccountingGetFourColumnsBalanceDetailsSheet.Response> GetFourColumnsBalanceDetailsSheetAsync(AccountingGetFourColumnsBalanceDetailsSheet.Request request);
    Task<AccountingGetTwoColumnsBalanceDetailsSheet.Response> GetTwoColumnsBalanceDetailsSheetAsync(AccountingGetTwoColumnsBalanceDetailsSheet.Request request);
    Task<AccountingGetProfitAndLossStatement.Response> GetProfitAndLossStatementAsync(AccountingGetProfitAndLossStatement.Request request);
    Task<PagedList<AccountingGetAccountBookReport.Response>> GetAccountBookAsync(AccountingGetAccountBookReport.Request request);
    #endregion

    #region Features
    Task<List<AccountingGetWidelyUsedAccountingObjectsModel.Response>> GetWidelyUsedAccountingObjectsAsync(AccountingGetWidelyUsedAccountingObjectsModel.Request request);
    /// <summary>
    /// Paying an installment returns a response model, unlike the bare-Task updates elsewhere in
    /// this region.
    /// </summary>
    Task<AccountingPayInstallmentModel.Response> PayInstallmentAsync(AccountingPayInstallmentModel.Request request);
    /// <summary>
    /// Only the update is grouped here; the matching read, GetTaxInfoAsync, is declared further
    /// down.
    /// </summary>
    Task UpdateTaxInfoAsync(AccountingUpdateTaxInfoModel.Request request);



    Task<AccountingCreateGeneralAccountGroupModel.Response> CreateGeneralAccountGroupAsync(AccountingCreateGeneralAccountGroupModel.Request request);
    Task UpdateGeneralAccountGroupAsync(AccountingUpdateGeneralAccountGroupModel.Request request);
    Task DeleteGeneralAccountGroupAsync(AccountingDeleteGeneralAccountGroupModel.Request request);
    /// <summary>
    /// Returns one response describing the latest account document, as read by the request's
    /// criteria.
    /// </summary>
    Task<AccountingGetLatestAccountDocumentInfoModel.Response> GetLatestAccountDocumentInfoAsync(AccountingGetLatestAccountDocumentInfoModel.Request request);

    /// <summary>
    /// The update takes the Create…SubsidiaryAccountLedger request model, so one request shape
    /// serves this call; reads and deletes use their own models.
    /// </summary>
    Task UpdateSubsidiaryAccountLedgerAsync(AccountingCreateSubsidiaryAccountLedgerModel.Request request);
    Task<List<AccountingGetSubsidiaryAccountLedgerModel.Response>> GetSubsidiaryAccountLedgerAsync(AccountingGetSubsidiaryAccountLedgerModel.Request request);
    Task DeleteSubsidiaryAccountLedgerAsync(AccountingDeleteSubsidiaryAccountLedgerModel.Request request);
    /// <summary>
    /// Reordering documents reports only completion; callers must re-read documents to see the new
    /// order.
    /// </summary>
    Task ReOrderAccountDocumentsAsync(AccountingReOrderAccountDocumentModel.Request request);

    /// <summary>
    /// The result is a plain string rather than a response model, so callers must interpret its
    /// content themselves.
    /// </summary>
    Task<string> CloseFinancialYearAsync(AccountingCloseFinancialYearModel.Request request);
    #endregion


    #region TaxAuthorityInvoice

    /// <summary>
    /// One request yields a List of responses, one entry per item the service returns for it.
    /// </summary>
    Task<List<AccountingCreateTaxInvoiceModel.Response>> SendTaxInvoiceAsync(AccountingCreateTaxInvoiceModel.Request request);
    #endregion

    #region NotificationService

    /// <summary>
    /// Both installment queries in this region return Lists and take their own request models.
    /// </summary>
    Task<List<AccountingGetFeatureInstallmentModel.Response>> GetFeatureInstallmentsAsync(AccountingGetFeatureInstallmentModel.Request request);
    Task<List<AccountingGetOverdoueInstallmentModel.Response>> GetOverdueInstallmentsAsync(AccountingGetOverdoueInstallmentModel.Request request);

    #endregion

    /// <summary>
    /// Read counterpart of UpdateTaxInfoAsync, returning a single response.
    /// </summary>
    Task<AccountingGetTaxInfoModel.Response> GetTaxInfoAsync(AccountingGetTaxInfoModel.Request request);

    #region WareHouse

    #region WareHouse
    //تعاریف
    Task<AccountingAddWareHouseModel.Response> AddWareHouseAsync(AccountingAddWareHouseModel.Request request);
    Task UpdateWareHouseAsync(AccountingUpdateWareHouseModel.Request request);
    Task DeleteWareHouseAsync(AccountingDeleteWareHouseModel.Request request);
    /// <summary>
    /// Single-warehouse read; the paged GetWareHousesAsync follows, and a second overload with
    /// explicit page arguments is declared near the end of the interface.
    /// </summary>
    Task<AccountingGetWareHouseByIdModel.Response> GetWareHousesByIdAsync(AccountingGetWareHouseByIdModel.Request request);
    Task<PagedList<AccountingGetWareHousesModel.Response>> GetWareHousesAsync(AccountingGetWareHousesModel.Request request);
    /// <summary>
    /// The three inventory queries return a bare decimal quantity at different scopes: warehouse,
    /// department and center. None has an Async suffix, but all are awaitable.
    /// </summary>
    Task<decimal> GetWareHouseInventoryByWareHouse(AccountingGetWareHouseInventoryByWareHouseModel.Request request);
    Task<decimal> InventoryInquiryByDepartment(AccountingGetWareHouseInventoryByDepartmentModel.Request request);
    Task<decimal> InventoryInquiryByCenter(AccountingGetWareHouseInventoryByCenterModel.Request request);
    #endregion

    #region WareHouseTransfer
    //حواله انتقال
    Task<AccountingAddWareHouseTransferModel.Response> AddWareHouseTransferAsync(AccountingAddWareHouseTransferModel.Request request);
    /// <summary>
    /// Transfer update and delete report only completion. The list read below returns a plain List,
    /// not a PagedList.
    /// </summary>
    Task UpdateWareHouseTransferAsync(AccountingUpdateWareHouseTransferModel.Request request);
    Task DeleteWareHouseTransferAsync(AccountingDeleteWareHouseTransferModel.Request request);
    Task<AccountingGetWareHouseTransferByIdModel.Response> GetWareHouseTransfersByIdAsync(AccountingGetWareHouseTransferByIdModel.Request request);
    Task<List<AccountingGetWareHouseTransfersModel.Response>> GetWareHouseTransfersAsync(AccountingGetWareHouseTransfersModel.Request request);
    #endregion

    #region WareHouseRotation
    //حواله گردش
    Task<AccountingAddWareHouseRotationModel.Response> AddWareHouseRotationAsync(AccountingAddWareHouseRotationModel.Request request);
    /// <summary>
    /// Rotations follow the same add/update/delete/get-by-id/list pattern as transfers, with their
    /// own models.
    /// </summary>
    Task UpdateWareHouseRotationAsync(AccountingUpdateWareHouseRotationModel.Request request);
    Task DeleteWareHouseRotationAsync(AccountingDeleteWareHouseRotationModel.Request request);
    Task<AccountingGetWareHouseRotationByIdModel.Response> GetWareHouseRotationByIdAsync(AccountingGetWareHouseRotationByIdModel.Request request);
    Task<List<AccountingGetWareHouseRotationsModel.Response>> GetWareHouseRotationsAsync(AccountingGetWareHouseRotationsModel.Request request);
    #endregion

    #region WareHouseRelease
    //حواله مصرف----رسید انبار------حواله خروج
    Task<AccountingAddWareHouseReleaseModel.Response> AddWareHouseReleaseAsync(AccountingAddWareHouseReleaseModel.Request request);
    /// <summary>
    /// Release list and by-id reads are ordered opposite to the other warehouse regions, but the
    /// operation set is the same.
    /// </summary>
    Task UpdateWareHouseReleaseAsync(AccountingUpdateWareHouseReleaseModel.Request request);
    Task DeleteWareHouseReleaseAsync(AccountingDeleteWareHouseReleaseModel.Request request);
    Task<List<AccountingGetWareHouseReleasesModel.Response>> GetWareHouseReleasesAsync(AccountingGetWareHouseReleasesModel.Request request);
    Task<AccountingGetWareHouseReleaseByIdModel.Response> GetWareHouseReleaseByIdAsync(AccountingGetWareHouseReleaseByIdModel.Request request);
    #endregion

    #endregion

    #region Materials
    Task<AccountingAddMaterialModel.Response> AddMaterialAsync(AccountingAddMaterialModel.Request request);
    Task UpdateMaterialAsync(AccountingUpdateMaterialModel.Request request);
    Task DeleteMaterialAsync(AccountingDeleteMaterialModel.Request request);
    /// <summary>
    /// This method and the three after it share one request model and one response model. They
    /// differ only by method, so each call can apply a different scope to the same filter shape.
    /// </summary>
    Task<List<AccountingGetMaterialsModel.Response>> GetMaterialsAsync(AccountingGetMaterialsModel.Request request);
    Task<List<AccountingGetMaterialsModel.Response>> GetWarehouseMaterialsAsync(AccountingGetMaterialsModel.Request request);
    Task<List<AccountingGetMaterialsModel.Response>> GetDepartmentMaterialsAsync(AccountingGetMaterialsModel.Request request);
    Task<List<AccountingGetMaterialsModel.Response>> GetWareHouseMaterialsSelectList(AccountingGetMaterialsModel.Request request);
    Task<AccountingGetMaterialByIdModel.Response> GetMaterialByIdAsync(AccountingGetMaterialByIdModel.Request request);
    /// <summary>
    /// Returns a List of responses for the order-limit update, so callers learn the result per
    /// affected item.
    /// </summary>
    Task<List<AccountingUpdateOrderLimitModel.Response>> UpdateOrderLimit(AccountingUpdateOrderLimitModel.Request request);
    #endregion Materials

    #region Material Units
    Task<AccountingAddMaterialUnitTypeModel.Response> AddMaterialUnitTypeAsync(AccountingAddMaterialUnitTypeModel.Request request);
    Task UpdateMaterialUnitTypeAsync(AccountingUpdateMaterialUnitTypeModel.Request request);
    /// <summary>
    /// Toggling has its own request model and, like update and delete, returns no data.
    /// </summary>
    Task ToggleMaterialUnitTypeAsync(AccountingToggleMaterialUnitTypeModel.Request request);
    Task DeleteMaterialUnitTypeAsync(AccountingDeleteMaterialUnitTypeModel.Request request);
    Task<List<AccountingGetMaterialUnitTypesModel.Response>> GetMaterialUnitTypesAsync(AccountingGetMaterialUnitTypesModel.Request request);
    Task<AccountingGetMaterialUnitTypeModel.Response> GetMaterialUnitTypeByIdAsync(AccountingGetMaterialUnitTypeModel.Request request);
    #endregion
    #region Material Groups
    /// <summary>
    /// Material groups follow the plain CRUD pattern: add returns a response, update and delete
    /// return a bare Task, and reads return a List or a single item.
    /// </summary>
    Task<AccountingAddMaterialGroupModel.Response> AddMaterialGroupAsync(AccountingAddMaterialGroupModel.Request request);
    Task UpdateMaterialGroupAsync(AccountingUpdateMaterialGroupModel.Request request);
    Task DeleteMaterialGroupAsync(AccountingDeleteMaterialGroupModel.Request request);
    Task<List<AccountingGetMaterialGroupsModel.Response>> GetMaterialGroupsAsync(AccountingGetMaterialGroupsModel.Request request);
    Task<AccountingGetMaterialGroupByIdModel.Response> GetMaterialGroupByIdAsync(AccountingGetMaterialGroupByIdModel.Request request);
    #endregion
    #region Material Custom Codes
    Task<AccountingAddMaterialCustomCodeModel.Response> AddMaterialCustomCodeAsync(AccountingAddMaterialCustomCodeModel.Request request);
    Task UpdateMaterialCustomCodeAsync(AccountingUpdateMaterialCustomCodeModel.Request request);
    Task DeleteMaterialCustomCodeAsync(AccountingDeleteMaterialCustomCodeModel.Request request);
    Task<AccountingGetMaterialCustomCodeModel.Response> GetMaterialCustomCodesByIdAsync(AccountingGetMaterialCustomCodeModel.Request request);
    Task<List<AccountingGetMaterialCustomCodesModel.Response>> GetMaterialCustomCodesAsync(AccountingGetMaterialCustomCodesModel.Request request);
    /// <summary>
    /// Takes the application-layer AddMaterialCustomCodeDto, fully qualified, instead of an
    /// accounting request model, and returns the material add response type.
    /// </summary>
    Task<AccountingAddMaterialModel.Response> MakeInactiveMaterialCustomCodeAsync(VelraNo.Application.DTOs.Requests.MaterialCustomCode.AddMaterialCustomCodeDto request);
    #endregion

    #region Material Insurance Amounts
    /// <summary>
    /// Insurance amounts use the same CRUD pattern, with List and by-id reads.
    /// </summary>
    Task<AccountingAddMaterialInsuranceAmountModel.Response> AddMaterialInsuranceAmountAsync(AccountingAddMaterialInsuranceAmountModel.Request request);
    Task UpdateMaterialInsuranceAmountAsync(AccountingUpdateMaterialInsuranceAmountModel.Request request);
    Task DeleteMaterialInsuranceAmountAsync(AccountingDeleteMaterialInsuranceAmountModel.Request request);
    Task<List<AccountingGetMaterialInsuranceAmountsModel.Response>> GetMaterialInsuranceAmountsAsync(AccountingGetMaterialInsuranceAmountsModel.Request request);
    Task<AccountingGetMaterialInsuranceAmountByIdModel.Response> GetMaterialInsuranceAmountByIdAsync(AccountingGetMaterialInsuranceAmountByIdModel.Request request);
    #endregion
    #region Sale Factor
    /// <summary>
    /// Sale factors add the usual CRUD calls plus SetAccountDocumentForSaleFactorAsync and three
    /// overview reports, each returning a single response.
    /// </summary>
    Task<AccountingAddSaleFactorModel.Response> AddSaleFactorAsync(AccountingAddSaleFactorModel.Request request);
    Task UpdateSaleFactorAsync(AccountingUpdateSaleFactorModel.Request request);
    Task<List<AccountingGetSaleFactorsModel.Response>> GetSaleFactorsAsync(AccountingGetSaleFactorsModel.Request request);
    Task<AccountingGetSaleFactorByIdModel.Response> GetSaleFactorByIdAsync(AccountingGetSaleFactorByIdModel.Request request);
    Task DeleteSaleFactorAsync(AccountingDeleteSaleFactorModel.Request request);
    /// <summary>
    /// Links an account document to a sale factor through its own request model and reports only
    /// completion.
    /// </summary>
    Task SetAccountDocumentForSaleFactorAsync(AccountingSetAccountDocumentForSaleFactor.Request request);
    Task<AccountingSalesOverviewByCustomerModel.Response> SalesOverviewByCustomerAsync(AccountingSalesOverviewByCustomerModel.Request request);
    Task<AccountingSalesOverviewByMaterialModel.Response> SalesOverviewByMaterialAsync(AccountingSalesOverviewByMaterialModel.Request request);
    Task<AccountingSalesOverviewByProfitAndLossModel.Response> SalesOverviewByProfitAndLossAsync(AccountingSalesOverviewByProfitAndLossModel.Request request);
    #endregion


    #region ReceiptAndPayment, person phones and addresses

    /// <summary>
    /// Adding a receipt or payment returns a response model. The phone and address calls that
    /// follow take the person id as a separate argument beside the request body.
    /// </summary>
    Task<AccountingAddReceiptAndPaymentModel.Response> AddReceiptAndPaymentDocumentAsync(AccountingAddReceiptAndPaymentModel.Request request);
    /// <summary>
    /// The phone request uses BaseAccountingPersonPhoneRequest rather than a nested Request type,
    /// and the person it belongs to is identified only by accountingPersonId.
    /// </summary>
    Task CreateAccountingPersonPhoneAsync(int accountingPersonId, BaseAccountingPersonPhoneRequest request);
    /// <summary>
    /// The address request is a nested Request type, unlike the phone call, and the owning person
    /// is again passed separately.
    /// </summary>
    Task CreateAccountingPersonAddressAsync(int accountingPersonId, CreateAccountingPersonAddress.Request request);
    /// <summary>The page number and size travel beside the filter, in the query.</summary>
    Task<PagedList<AccountingGetWareHousesModel.Response>> GetWareHousesAsync(AccountingGetWareHousesModel.Request request, int pageNumber, int pageSize);
    #endregion

    /// <summary>Materials filtered by insurance signature (province, insurance type, group codes).</summary>
    Task<List<AccountingGetMaterialBySignaturesModel.Response>> GetMaterialBySignaturesAsync(AccountingGetMaterialBySignaturesModel.Request request, CancellationToken cancellationToken = default);
}
