/*
 * Checks that each relay method of the accounting service sends its request to the expected route
 * on the loopback server. The service is resolved from a scope acting for the shared fixture's
 * office. Relays lists one row per call: a label, the expected path, whether the bearer token must
 * be checked, the payload the server answers with, and the call itself. The theory wraps the
 * payload in a data envelope, runs the call and compares the path of the last recorded request.
 * Where a row asks for it, the test also requires the token "tok" that AccountingFixture stored
 * for its office; the reply's content is never checked.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.AccountingFinancialYear;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.MaterialGroup;
using VelraNo.Application.DTOs.Requests.MaterialCustomCode;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Requests.MaterialUnitType;
using VelraNo.Application.DTOs.Requests.WareHouse;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Requests.WareHouseRotation;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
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
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.AccountDocument;
using VelraNo.Application.DTOs.Responses.WareHouse;
using VelraNo.Application.DTOs.Responses.WareHouseRelease;
using VelraNo.Application.Helpers;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using VelraNo.Infrastructure.Services;

namespace VelraNo.Tests.Accounting;

/// <summary>
/// The accounting service's jobs that hand one request to the accounting server: each reaches its
/// route, with the center's token where the job sets it.
/// </summary>
[Collection("Accounting")]
public class AlbenorAccountingRelayTests(AccountingFixture fx)
{
    /// <summary>
    /// Each row holds a label, the expected path, a token flag, the answer payload and the call to
    /// run. The payload matches the shape the call reads: {} for single objects, [] for lists,
    /// {"list":[]} for pages and 1 for the inventory inquiries. Most requests are
    /// default-constructed, so routes that carry an id end in /0. Rows that pass 7 or set Id 5
    /// expect that number instead, which shows the id reaches the path. Labels repeat where
    /// overloads taking different request types share a name. A false flag only skips the token
    /// check; it does not assert that the header is absent.
    /// </summary>
    public static TheoryData<string, string, bool, string, Func<IAlbenorAccountingService, Task>> Relays => new()
    {
        { "UpdateAccountDocumentAsync", "/api/AccountDocument", true, """{}""", s => s.UpdateAccountDocumentAsync(new AccountingUpdateAccountDocumentModel.Request()) },
        { "GetAccountDocumentTypes", "/api/AccountDocument/GetDocumentTypes", true, """[]""", s => s.GetAccountDocumentTypes(new AccountingGetAccountDocumentTypeModel.Request()) },
        { "GetAccountDocumentStatuses", "/api/AccountDocument/GetAccountingDocumentStatus", true, """[]""", s => s.GetAccountDocumentStatuses(new AccountingGetAccountDocumentStatusModel.Request()) },
        { "GetTransactionTypes", "/api/TransactionType/GetTransactionTypes/0", true, """[]""", s => s.GetTransactionTypes(new AccountingGetTransactionTypeModel.Request()) },
        { "GetAccountingDocuments", "/api/AccountDocument/GetDocuments", true, """{"list":[]}""", s => s.GetAccountingDocuments(new AccountingGetAccountDocumentsModel.Request()) },
        { "RevokeAccountingDocumentAsync", "/api/AccountDocument/Revoke", true, """{}""", s => s.RevokeAccountingDocumentAsync(new AccountingRevokeAccountDocumentModel.Request()) },
        { "CreateSubsidiaryAccountAsync", "/api/subsidiaryAccount", true, """{}""", s => s.CreateSubsidiaryAccountAsync(new AccountingCreateSubsidiaryAccount.Request()) },
        { "UpdateSubsidiaryAccountAsync", "/api/subsidiaryAccount/0", true, """{}""", s => s.UpdateSubsidiaryAccountAsync(new AccountingUpdateSubsidiaryAccount.Request()) },
        { "DeleteSubsidiaryAccountAsync", "/api/subsidiaryAccount/0", true, """{}""", s => s.DeleteSubsidiaryAccountAsync(new AccountingDeleteSubsidiaryAccount.Request()) },
        { "AddAccountingObjectAsync", "/api/AccountingObject", true, """{}""", s => s.AddAccountingObjectAsync(new AccountingAddAccountingObjectModel.Request()) },
        { "UpdateAccountingObjectAsync", "/api/AccountingObject/0", true, """{}""", s => s.UpdateAccountingObjectAsync(new AccountingUpdateAccountingObject.Request()) },
        { "GetAccountsTreeAsync", "/api/Account/GetAccountsTree", true, """[]""", s => s.GetAccountsTreeAsync(new AccountingGetAccountTreeModel.Request()) },
        { "GetAccountingObjectsAsync", "/api/AccountingObject/GetAccountingObjects", true, """{"list":[]}""", s => s.GetAccountingObjectsAsync(new GetAccountingObjectsDto()) },
        { "GetAccountingObjectBalanceAsync", "/api/AccountingObject/GetAccountingObjectBalance", true, """{}""", s => s.GetAccountingObjectBalanceAsync(new AccountingGetAccountingObjectBalanceModel.Request()) },
        { "BrowseAccountAsync", "/api/Report/GetBrowseAccountReport", true, """{}""", s => s.BrowseAccountAsync(new AccountingBrowseAccountReportModel.Request()) },
        { "GetNewsPaperAsync", "/api/Report/GetNewsPaperReport", true, """{"list":[]}""", s => s.GetNewsPaperAsync(new AccountingGetNewsPaperReportModel.Request()) },
        { "GetBalanceDetailSheetAsync", "/api/Report/GetBalanceDetailSheetReport", true, """{}""", s => s.GetBalanceDetailSheetAsync(new AccountingGetBalanceDetailsSheetReportModel.Request()) },
        { "CreateFinancialYearAsync", "/api/FinancialYear", true, """{}""", s => s.CreateFinancialYearAsync(new AddAccountingFinancialYearDto()) },
        { "UpdateFinancialYearAsync", "/api/FinancialYear/0", true, """{}""", s => s.UpdateFinancialYearAsync(new UpdateAccountingFinancialYearDto()) },
        { "DeleteFinancialYearAsync", "/api/FinancialYear/0", true, """{}""", s => s.DeleteFinancialYearAsync(new AccountingFinancialYearDeleteModel.Request()) },
        { "CreateInstallmentAsync", "/api/Installment", true, """{}""", s => s.CreateInstallmentAsync(new AccountingCreateInstallmentModel.Request()) },
        { "UpdateInstallmentAsync", "/api/Installment/0", true, """{}""", s => s.UpdateInstallmentAsync(new AccountingUpdateInstallmentModel.Request()) },
        { "DeleteInstallmentAsync", "/api/Installment/0", true, """{}""", s => s.DeleteInstallmentAsync(new AccountingDeleteInstallmentModel.Request()) },
        { "GetInstallmentsAsync", "/api/Installment", true, """{"list":[]}""", s => s.GetInstallmentsAsync(new AccountingGetInstallmentModel.Request()) },
        { "CreateCheckAsync", "/api/Check", true, """{}""", s => s.CreateCheckAsync(new AccountingCreateCheckModel.Request()) },
        { "UpdateCheckAsync", "/api/Check/0", true, """{}""", s => s.UpdateCheckAsync(new AccountingUpdateCheckModel.Request()) },
        { "DeleteCheckAsync", "/api/Check/0", true, """{}""", s => s.DeleteCheckAsync(new AccountingDeleteCheckModel.Request()) },
        { "GetChecksAsync", "/api/Check", true, """{"list":[]}""", s => s.GetChecksAsync(new AccountingGetCheckModel.Request()) },
        { "UpdateAccountingPersonAsync", "/api/AccountingPerson/0", true, """{}""", s => s.UpdateAccountingPersonAsync(new AccountingUpdateAccountingPerson.Request()) },
        { "GetAccountingPersonsAsync", "/api/AccountingPerson", true, """{"list":[]}""", s => s.GetAccountingPersonsAsync(new AccountingGetAccountingPersons.Request()) },
        { "GetAccountingPersonByIdAsync", "/api/AccountingPerson/0", true, """{}""", s => s.GetAccountingPersonByIdAsync(new AccountingGetAccountingPersonById.Request()) },
        { "CreateGeneralAccountAsync", "/api/generalAccount", false, """{}""", s => s.CreateGeneralAccountAsync(new AccountingCreateGeneralAccount.Request()) },
        { "UpdateGeneralAccountAsync", "/api/generalAccount/0", true, """{}""", s => s.UpdateGeneralAccountAsync(new AccountingUpdateGeneralAccount.Request()) },
        { "DeleteGeneralAccountAsync", "/api/generalAccount/0", true, """{}""", s => s.DeleteGeneralAccountAsync(new AccountingDeleteGeneralAccount.Request()) },
        { "GetGeneralLedgerAsync", "/api/Report/GeneralLedger", true, """{"list":[]}""", s => s.GetGeneralLedgerAsync(new AccountingGeneralLedger.Request()) },
        { "GetFourColumnsBalanceDetailsSheetAsync", "/api/Report/GetFourColumnsBalanceDetailSheetReport", true, """{}""", s => s.GetFourColumnsBalanceDetailsSheetAsync(new AccountingGetFourColumnsBalanceDetailsSheet.Request()) },
        { "GetTwoColumnsBalanceDetailsSheetAsync", "/api/Report/GetTwoColumnsBalanceDetailsSheet", true, """{}""", s => s.GetTwoColumnsBalanceDetailsSheetAsync(new AccountingGetTwoColumnsBalanceDetailsSheet.Request()) },
        { "GetProfitAndLossStatementAsync", "/api/Report/GetProfitAndLossStatement", true, """{}""", s => s.GetProfitAndLossStatementAsync(new AccountingGetProfitAndLossStatement.Request()) },
        { "GetAccountBookAsync", "/api/Report/AccountBookReport", false, """{"list":[]}""", s => s.GetAccountBookAsync(new AccountingGetAccountBookReport.Request()) },
        { "PayInstallmentAsync", "/api/PayedInstallment", true, """{}""", s => s.PayInstallmentAsync(new AccountingPayInstallmentModel.Request()) },
        { "CreateGeneralAccountGroupAsync", "/api/generalAccountGroup", false, """{}""", s => s.CreateGeneralAccountGroupAsync(new AccountingCreateGeneralAccountGroupModel.Request()) },
        { "UpdateGeneralAccountGroupAsync", "/api/generalAccountGroup/0", true, """{}""", s => s.UpdateGeneralAccountGroupAsync(new AccountingUpdateGeneralAccountGroupModel.Request()) },
        { "DeleteGeneralAccountGroupAsync", "/api/generalAccountGroup/0", true, """{}""", s => s.DeleteGeneralAccountGroupAsync(new AccountingDeleteGeneralAccountGroupModel.Request()) },
        { "UpdateSubsidiaryAccountLedgerAsync", "/api/SubsidiaryAccountLedger", true, """{}""", s => s.UpdateSubsidiaryAccountLedgerAsync(new AccountingCreateSubsidiaryAccountLedgerModel.Request()) },
        { "DeleteSubsidiaryAccountLedgerAsync", "/api/SubsidiaryAccountLedger/0", true, """{}""", s => s.DeleteSubsidiaryAccountLedgerAsync(new AccountingDeleteSubsidiaryAccountLedgerModel.Request()) },
        { "CloseFinancialYearAsync", "/api/FinancialYear/Close", true, """!{"message":"closed"}""", s => s.CloseFinancialYearAsync(new AccountingCloseFinancialYearModel.Request()) },
        { "ReorderAccountDocumentAsync", "/api/AccountDocument/ReOrderByDate/financialYear/", true, """{}""", s => s.ReorderAccountDocumentAsync(new AccountingReOrderAccountDocumentModel.Request()) },
        { "UpdateTaxInfoAsync", "/api/tax/UpdateTaxInfo", true, """{}""", s => s.UpdateTaxInfoAsync(new AccountingUpdateTaxInfoModel.Request()) },
        { "GetTaxInfoAsync", "/api/tax/TaxInfo", false, """{}""", s => s.GetTaxInfoAsync() },
        { "AddWareHouseAsync", "/api/WareHouse", true, """{}""", s => s.AddWareHouseAsync(new CreateWareHouseDto()) },
        { "UpdateWareHouseAsync", "/api/WareHouse/0", true, """{}""", s => s.UpdateWareHouseAsync(new EditWareHouseDto()) },
        { "DeleteWareHouseAsync", "/api/WareHouse/7", true, """{}""", s => s.DeleteWareHouseAsync(7) },
        { "GetWareHouseByIdAsync", "/api/WareHouse/7", true, """{}""", s => s.GetWareHouseByIdAsync(7) },
        { "GetWareHousesAsync", "/api/WareHouse/list", true, """{"list":[]}""", s => s.GetWareHousesAsync(new GetWareHouseParams()) },
        { "GetWareHouseInventoryByWareHouse", "/api/WareHouse/InventoryInquiryByWareHouse", true, """1""", s => s.GetWareHouseInventoryByWareHouse(new AccountingGetWareHouseInventoryByWareHouseModel.Request()) },
        { "GetWareHouseInventoryInquiryByCenter", "/api/WareHouse/InventoryInquiryByCenter", true, """1""", s => ((AlbenorAccountingService)s).GetWareHouseInventoryInquiryByCenter(new AccountingGetWareHouseInventoryByCenterModel.Request()) },
        { "GetWareHouseInventoryInquiryByDepartment", "/api/WareHouse/InventoryInquiryByDepartment", true, """1""", s => s.GetWareHouseInventoryInquiryByDepartment(new AccountingGetWareHouseInventoryByDepartmentModel.Request()) },
        { "AddWareHouseTransferAsync", "/api/WareHouseTransfer", true, """{}""", s => s.AddWareHouseTransferAsync(new AddWarehouseTransferDto { Materials = [] }) },
        { "UpdateWareHouseTransferAsync", "/api/WareHouseTransfer/0", true, """{}""", s => s.UpdateWareHouseTransferAsync(new UpdateWarehouseTransferDto { Materials = [] }) },
        { "UpdateWareHouseTransferAsync of transfer 5", "/api/WareHouseTransfer/5", true, """{}""", s => s.UpdateWareHouseTransferAsync(new UpdateWarehouseTransferDto { Id = 5, Materials = [] }) },
        { "DeleteWareHouseTransferAsync", "/api/WareHouseTransfer/0", true, """{}""", s => s.DeleteWareHouseTransferAsync(new AccountingDeleteWareHouseTransferModel.Request()) },
        { "GetWareHouseTransferByIdAsync", "/api/WareHouseTransfer/0", true, """{}""", s => s.GetWareHouseTransferByIdAsync(new AccountingGetWareHouseTransferByIdModel.Request()) },
        { "GetWareHouseTransfersAsync", "/api/WareHouseTransfer/list", true, """[]""", s => s.GetWareHouseTransfersAsync(new GetWareHouseTransferParams()) },
        { "AddWareHouseRotationAsync", "/api/WareHouseRotation", true, """{}""", s => s.AddWareHouseRotationAsync(new CreateWareHouseRotationDto { Materials = [] }) },
        { "UpdateWareHouseRotationAsync", "/api/WareHouseRotation/0", true, """{}""", s => s.UpdateWareHouseRotationAsync(new AccountingUpdateWareHouseRotationModel.Request()) },
        { "UpdateWareHouseRotationAsync", "/api/WareHouseRotation/0", true, """{}""", s => s.UpdateWareHouseRotationAsync(new UpdateWareHouseRotationDto { Materials = [] }) },
        { "DeleteWareHouseRotationAsync", "/api/WareHouseRotation/0", true, """{}""", s => s.DeleteWareHouseRotationAsync(new AccountingDeleteWareHouseRotationModel.Request()) },
        { "GetWareHouseRotationByIdAsync", "/api/WareHouseRotation/0", true, """{}""", s => s.GetWareHouseRotationByIdAsync(new AccountingGetWareHouseRotationByIdModel.Request()) },
        { "GetWareHouseRotationsAsync", "/api/WareHouseRotation/list", true, """[]""", s => s.GetWareHouseRotationsAsync(new GetWarehouseRotationParams()) },
        { "AddWareHouseReleaseAsync", "/api/WareHouseRelease", true, """{}""", s => s.AddWareHouseReleaseAsync(new AddWareHouseReleaseDto()) },
        { "UpdateWareHouseReleaseAsync", "/api/WareHouseRelease/0", true, """{}""", s => s.UpdateWareHouseReleaseAsync(new AccountingUpdateWareHouseReleaseModel.Request()) },
        { "UpdateWareHouseReleaseAsync", "/api/WareHouseRelease/0", true, """{}""", s => s.UpdateWareHouseReleaseAsync(new UpdateWareHouseReleaseDto()) },
        { "UpdateWareHouseReleaseAsync", "/api/WareHouseRelease/5", true, """{}""", s => s.UpdateWareHouseReleaseAsync(new UpdateWareHouseReleaseDto { Id = 5 }) },
        { "DeleteWareHouseReleaseAsync", "/api/WareHouseRelease/0", true, """{}""", s => s.DeleteWareHouseReleaseAsync(new AccountingDeleteWareHouseReleaseModel.Request()) },
        { "GetWareHouseReleasesAsync", "/api/WareHouseRelease/list", true, """[]""", s => s.GetWareHouseReleasesAsync(new GetWareHouseReleaseParams()) },
        { "GetWareHouseReleaseByIdAsync", "/api/WareHouseRelease/0", true, """{}""", s => s.GetWareHouseReleaseByIdAsync(new AccountingGetWareHouseReleaseByIdModel.Request()) },
        { "AddMaterialAsync", "/api/Material", true, """{}""", s => s.AddMaterialAsync(new CreateMaterialDto()) },
        { "UpdateMaterialAsync", "/api/Material/0", true, """{}""", s => s.UpdateMaterialAsync(new EditMaterialDto()) },
        { "DeleteMaterialAsync", "/api/Material/0", true, """{}""", s => s.DeleteMaterialAsync(new AccountingDeleteMaterialModel.Request()) },
        { "GetWarehouseMaterialsAsync", "/api/WarehouseMaterial/list", true, """[]""", s => s.GetWarehouseMaterialsAsync(new AccountingGetMaterialsModel.Request()) },
        { "GetWarehouseMaterialsAsync", "/api/WarehouseMaterial/list", true, """[]""", s => s.GetWarehouseMaterialsAsync(new GetWareHouseMaterialsParams()) },
        { "GetDepartmentMaterialsAsync", "/api/Department/Material/List", true, """[]""", s => s.GetDepartmentMaterialsAsync(new AccountingGetMaterialsModel.Request()) },
        { "GetDepartmentMaterialsAsync", "/api/Department/Material/List", true, """[]""", s => s.GetDepartmentMaterialsAsync(new GetDepartmentMaterialsParams()) },
        { "GetWareHouseMaterialsSelectList", "/api/WarehouseMaterial/List", true, """[]""", s => s.GetWareHouseMaterialsSelectList(new AccountingGetMaterialsModel.Request()) },
        { "GetMaterialByIdAsync", "/api/Material/0", true, """{}""", s => s.GetMaterialByIdAsync(new AccountingGetMaterialByIdModel.Request()) },
        { "UpdateOrderLimit", "/api/MaterialSetting/OrderLimit/0", true, """[]""", s => s.UpdateOrderLimit(new UpdateCenterOrderLimit()) },
        { "AddMaterialUnitTypeAsync", "/api/MaterialUnitType", true, """{}""", s => s.AddMaterialUnitTypeAsync(new CreateMaterialUnitTypeRequest()) },
        { "UpdateMaterialUnitTypeAsync", "/api/MaterialUnitType/0", true, """{}""", s => s.UpdateMaterialUnitTypeAsync(new UpdateMaterialUnitTypeRequest()) },
        { "ToggleMaterialUnitTypeAsync", "/api/MaterialUnitType/Toggle/0", true, """{}""", s => s.ToggleMaterialUnitTypeAsync(new AccountingToggleMaterialUnitTypeModel.Request()) },
        { "DeleteMaterialUnitTypeAsync", "/api/MaterialUnitType/0", true, """{}""", s => s.DeleteMaterialUnitTypeAsync(new AccountingDeleteMaterialUnitTypeModel.Request()) },
        { "GetMaterialUnitTypesAsync", "/api/MaterialUnitType/list", true, """[]""", s => s.GetMaterialUnitTypesAsync() },
        { "GetMaterialUnitTypesAsync", "/api/MaterialUnitType/list", true, """[]""", s => s.GetMaterialUnitTypesAsync(new AccountingGetMaterialUnitTypesModel.Request()) },
        { "GetMaterialUnitTypeByIdAsync", "/api/MaterialUnitType/0", false, """{}""", s => s.GetMaterialUnitTypeByIdAsync(new AccountingGetMaterialUnitTypeModel.Request()) },
        { "AddMaterialGroupAsync", "/api/MaterialGroup", true, """{}""", s => s.AddMaterialGroupAsync(new AddMaterialGroupDto()) },
        { "UpdateMaterialGroupAsync", "/api/MaterialGroup/0", false, """{}""", s => s.UpdateMaterialGroupAsync(new EditMaterialGroupDto()) },
        { "GetMaterialGroupByIdAsync", "/api/MaterialGroup/7", false, """{}""", s => s.GetMaterialGroupByIdAsync(7) },
        { "DeleteMaterialGroupAsync", "/api/MaterialGroup/0", true, """{}""", s => s.DeleteMaterialGroupAsync(new AccountingDeleteMaterialGroupModel.Request()) },
        { "GetMaterialGroupsAsync", "/api/MaterialGroup/table", false, """[]""", s => s.GetMaterialGroupsAsync(new AccountingGetMaterialGroupsModel.Request()) },
        { "AddMaterialCustomCodeAsync", "/api/MaterialCustomCode", true, """{}""", s => s.AddMaterialCustomCodeAsync(new AddMaterialCustomCodeDto()) },
        { "UpdateMaterialCustomCodeAsync", "/api/MaterialCustomCode/0", false, """{}""", s => s.UpdateMaterialCustomCodeAsync(new AccountingUpdateMaterialCustomCodeModel.Request()) },
        { "UpdateMaterialCustomCodeAsync", "/api/MaterialCustomCode/0", false, """{}""", s => s.UpdateMaterialCustomCodeAsync(new UpdateMaterialCustomCodeDto()) },
        { "DeleteMaterialCustomCodeAsync", "/api/MaterialCustomCode/0", true, """{}""", s => s.DeleteMaterialCustomCodeAsync(new AccountingDeleteMaterialCustomCodeModel.Request()) },
        { "GetMaterialCustomCodesByIdAsync", "/api/MaterialCustomCode/0", false, """{}""", s => s.GetMaterialCustomCodesByIdAsync(new AccountingGetMaterialCustomCodeModel.Request()) },
        { "GetMaterialCustomCodesAsync", "/api/MaterialCustomCode/table", false, """[]""", s => s.GetMaterialCustomCodesAsync(new AccountingGetMaterialCustomCodesModel.Request()) },
        { "AddMaterialInsuranceAmountAsync", "/api/MaterialInsuranceAmount", true, """{}""", s => s.AddMaterialInsuranceAmountAsync(new AddMaterialInsuranceAmountDto()) },
        { "UpdateMaterialInsuranceAmountAsync", "/api/MaterialInsuranceAmount/0", false, """{}""", s => s.UpdateMaterialInsuranceAmountAsync(new UpdateMaterialInsuranceAmountDto()) },
        { "GetMaterialInsuranceAmountByIdAsync", "/api/MaterialInsuranceAmount/7", false, """{}""", s => s.GetMaterialInsuranceAmountByIdAsync(7) },
        { "DeleteMaterialInsuranceAmountAsync", "/api/MaterialInsuranceAmount/0", true, """{}""", s => s.DeleteMaterialInsuranceAmountAsync(new AccountingDeleteMaterialInsuranceAmountModel.Request()) },
        { "GetMaterialInsuranceAmountsAsync", "/api/MaterialInsuranceAmount/table", false, """[]""", s => s.GetMaterialInsuranceAmountsAsync(new AccountingGetMaterialInsuranceAmountsModel.Request()) },
        { "GetMaterialInsuranceAmountsAsync", "/api/MaterialInsuranceAmount/table", false, """[]""", s => s.GetMaterialInsuranceAmountsAsync(new GetMaterialInsuranceAmountDto()) },
        { "AddSaleFactorAsync", "/api/SaleFactor", true, """{}""", s => s.AddSaleFactorAsync(new AddSaleFactorDto()) },
        { "UpdateSaleFactorAsync", "/api/SaleFactor/0", false, """{}""", s => s.UpdateSaleFactorAsync(new EditSaleFactorDto()) },
        { "GetSaleFactorsAsync", "/api/SaleFactor/table", false, """[]""", s => s.GetSaleFactorsAsync(new SearchFactorParams()) },
        { "GetSaleFactorByIdAsync", "/api/SaleFactor/7", false, """{}""", s => s.GetSaleFactorByIdAsync(7) },
        { "DeleteSaleFactorAsync", "/api/SaleFactor/7", true, """{}""", s => s.DeleteSaleFactorAsync(7) },
        { "SetAccountDocumentForSaleFactorAsync", "/api/SaleFactor/SetAccId/0", false, """{}""", s => s.SetAccountDocumentForSaleFactorAsync(new AccountingSetAccountDocumentForSaleFactor.Request()) },
        { "GetFinancialYearAsync", "/api/FinancialYear", true, """[]""", s => s.GetFinancialYearAsync(new AccountingFinancialYearGetModel.Request()) },
        { "GetGetAccountingPersonBaseTypesAsync", "/api/AccountingPersonBaseType", true, """[]""", s => s.GetGetAccountingPersonBaseTypesAsync() },
        { "GetGetAccountingPersonSubTypesAsync", "/api/AccountingPersonSubType", true, """[]""", s => s.GetGetAccountingPersonSubTypesAsync() },
        { "GetGeneralAccountGroupTypes", "/api/generalAccountGroup", false, """[]""", s => s.GetGeneralAccountGroupTypes() },
        { "GetAccountTypes", "/api/AccountType", false, """[]""", s => s.GetAccountTypes() },
        { "GetCheckStatusAsync", "/api/CheckStatus", true, """[]""", s => s.GetCheckStatusAsync() },
        { "GetSubsidiaryAccountLedgerAsync", "/api/SubsidiaryAccountLedger", true, """[]""", s => s.GetSubsidiaryAccountLedgerAsync(new AccountingGetSubsidiaryAccountLedgerModel.Request()) },
        { "GetFeatureInstallmentsAsync", "/api/Installment/FeaturedInstallments", true, """[]""", s => s.GetFeatureInstallmentsAsync(new AccountingGetFeatureInstallmentModel.Request()) },
        { "GetOverdueInstallmentsAsync", "/api/Installment/OverdueInstallments", true, """[]""", s => s.GetOverdueInstallmentsAsync(new AccountingGetOverdoueInstallmentModel.Request()) },
        { "SalesOverviewByMaterialAsync", "/api/SaleFactor/GetCustomerMaterialOverview", true, """{}""", s => s.SalesOverviewByMaterialAsync(new SalesOverviewRequest()) },
        { "SalesOverviewByProfitAndLossAsync", "/api/SaleFactor/GetCustomerProfitAndLossOverview", true, """{}""", s => s.SalesOverviewByProfitAndLossAsync(new SalesOverviewRequest()) },
        { "GetAccountingObjectsListAsync", "/api/AccountingObject/GetAccountingObjects", true, """[]""", s => s.GetAccountingObjectsListAsync(new GetAccountingObjectsDto()) },
        { "DeleteAccountDocumentAsync", "/api/AccountDocument/0", true, """{}""", s => s.DeleteAccountDocumentAsync(new AccountingDeleteAccountDocumentModel.Request()) },
        { "GetMaterialsAsync", "/api/Material/list", true, """[]""", s => s.GetMaterialsAsync(new AccountingGetMaterialsModel.Request()) },
    };

    /// <summary>
    /// Runs once for each row of Relays; the job label is used only in the failure message. All
    /// rows share the one AccountingFixture of the Accounting collection, so its loopback server,
    /// its office and that office's token are the same for every row, and each row sets its own
    /// answer before running.
    /// </summary>
    [Theory]
    [MemberData(nameof(Relays))]
    public async Task A_relayed_job_reaches_its_route_with_the_center_token(string job, string path, bool token, string data, Func<IAlbenorAccountingService, Task> call)
    {
        // The scope's request is made by user 1, with the fixture office's id as a claim. The
        // token expected below is the "tok" that AccountingFixture saved for that office, with an
        // expiry one day after setup. Disposing the scope at the end of the row releases the
        // services resolved from it.
        using var scope = fx.Scope();
        // A payload starting with ! is sent as it stands, minus that mark; any other payload is
        // wrapped in an envelope. For example, [] becomes {"data":[]} and 1 becomes {"data":1},
        // while !{"message":"closed"} is sent as {"message":"closed"} for the one row whose call
        // reads the whole body. The $$ raw string makes {{data}} the interpolation and leaves the
        // single braces of the JSON as literal text.
        fx.Api.Answer(200, data.StartsWith('!') ? data[1..] : $$"""{"data":{{data}}}""");

        // The service is resolved from the same scope whose request was set above. Its result, if
        // any, is dropped, because only the request it sends is under test.
        await call(scope.ServiceProvider.GetRequiredService<IAlbenorAccountingService>());

        // Last is taken rather than Single, so the check reads the final recorded request even if
        // Calls still holds earlier ones or the call makes more than one request.
        var sent = fx.Api.Calls.Last();
        // String == is ordinal and case-sensitive, so routes such as /WarehouseMaterial/list and
        // /WarehouseMaterial/List are told apart. Path holds no query string, as the client tests
        // show by reading Query separately. On failure, the message names the row's label and the
        // path that was actually called.
        Assert.True(path == sent.Path, $"{job} called {sent.Path}");
        // Only rows marked true check the header, and then for the exact value "bearer tok" with a
        // lowercase scheme.
        if (token)
            Assert.Equal("bearer tok", sent.Headers["Authorization"]);
    }
}
