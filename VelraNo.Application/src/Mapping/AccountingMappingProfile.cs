using AutoMapper;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.AdministrativeCost;
using VelraNo.Application.DTOs.Responses.AccountDocument;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Domain.Entities.AccountingObjects;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the administrative cost service and of the accounting service's requests and
/// answers; members are matched by name.
/// </summary>
public class AccountingMappingProfile : Profile
{
    /// <summary>
    /// AutoMapper reads these maps when the profile is added to its configuration, so their order
    /// here has no effect.
    /// </summary>
    public AccountingMappingProfile()
    {
        // Both the Add and the Edit DTO map onto the entity. Entity members a DTO lacks keep their
        // values when mapping onto an existing object, and hold defaults on a new one.
        CreateMap<AddAdministrativeCostDto, AdministrativeCost>();
        CreateMap<EditAdministrativeCostDto, AdministrativeCost>();
        // One way only, with no ReverseMap, so going from a DTO back to the entity relies on the
        // Add and Edit maps above.
        CreateMap<AdministrativeCost, AdministrativeCostDto>();
        CreateMap<AddAccountDocumentDto, AccountingAddAccountDocumentModel.Request>();
        // This is the element map for the transactions inside the request above. Without it,
        // mapping that list fails for want of a type map.
        CreateMap<AddAccountDocumentDto.TransactionDto, AccountingAddAccountDocumentModel.Request.TransactionDto>();
        CreateMap<GetCenterTransactionRequestDto, AccountingGetTransactionsModel.Request>();
        CreateMap<AccountingGetTransactionsModel.Response, GetCenterTransactionsResponse>();
        CreateMap<AccountingGetAccountDocumentByIdModel.Response, GetAccountDocumentByIdResponse>();
        // Element map for transaction lists that hold the add request's TransactionDto, turning
        // each into the by-id response's own row type.
        CreateMap<AccountingAddAccountDocumentModel.Request.TransactionDto, GetAccountDocumentByIdResponse.TransactionDto>();
        // The document types, statuses and transaction types as select-list entries (id and title).
        CreateMap<AccountingGetAccountDocumentTypeModel.Response, VelraNo.Application.DTOs.Responses.SelectListResponseDto>();
        CreateMap<AccountingGetAccountDocumentStatusModel.Response, VelraNo.Application.DTOs.Responses.SelectListResponseDto>();
        CreateMap<AccountingGetTransactionTypeModel.Response, VelraNo.Application.DTOs.Responses.SelectListResponseDto>();
        // The accounting service's exports, edits and document pages.
        CreateMap<VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers.AccountingGetWareHouseTransfersModel.Response, VelraNo.Application.DTOs.Responses.GetWarehouseTransferExportResponse>();
        CreateMap<VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations.AccountingGetWareHouseRotationsModel.Response, VelraNo.Application.DTOs.Requests.WareHouseRotation.GetWarehouseRotationListExportResponse>();
        CreateMap<VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases.AccountingGetWareHouseReleasesModel.Response, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases.GetWareHouseReleaseExportResponse>();
        // The explicit cast fixes the expression's type as long? for the export's SalePrice.
        CreateMap<VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials.AccountingGetMaterialsModel.Response, VelraNo.Application.DTOs.Responses.Material.GetWareHouseMaterialExportResponse>()
            .ForMember(d => d.SalePrice, o => o.MapFrom(s => (long?)s.SalePrice));
        CreateMap<VelraNo.Application.DTOs.Requests.Factor.SearchFactorParams, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor.AccountingGetSaleFactorsModel.Request>();
        // Maps the response onto its own type, so Map returns a new instance with members copied
        // by name, not the same reference.
        CreateMap<VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor.AccountingGetSaleFactorsModel.Response, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor.AccountingGetSaleFactorsModel.Response>();
        CreateMap<VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetAccountDocumentsModel.Response, VelraNo.Application.DTOs.Requests.Accounting.GetAccountingDocumentResponse>();
        CreateMap<VelraNo.Application.DTOs.Requests.AccountingFinancialYear.UpdateAccountingFinancialYearDto, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingFinancialYearUpdateModel.Request>();
        CreateMap<AccountingFinancialYearGetModel.Response, VelraNo.Application.DTOs.Responses.AccountingFinancialYear.AccountingFinancialYearResponse>();
        CreateMap<VelraNo.Application.DTOs.Requests.Material.EditMaterialDto, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials.AccountingUpdateMaterialModel.Request>();
        CreateMap<VelraNo.Application.DTOs.Requests.MaterialUnitType.UpdateMaterialUnitTypeRequest, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes.AccountingUpdateMaterialUnitTypeModel.Request>();
        CreateMap<VelraNo.Application.DTOs.Requests.MaterialGroup.AddMaterialGroupDto, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups.AccountingAddMaterialGroupModel.Request>();
        CreateMap<VelraNo.Application.DTOs.Requests.MaterialCustomCode.AddMaterialCustomCodeDto, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialCustomCodes.AccountingAddMaterialCustomCodeModel.Request>();
        CreateMap<VelraNo.Application.DTOs.Requests.MaterialCustomCode.UpdateMaterialCustomCodeDto, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialCustomCodes.AccountingUpdateMaterialCustomCodeModel.Request>();
        CreateMap<VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount.AddMaterialInsuranceAmountDto, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts.AccountingAddMaterialInsuranceAmountModel.Request>();
        CreateMap<VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount.UpdateMaterialInsuranceAmountDto, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts.AccountingUpdateMaterialInsuranceAmountModel.Request>();
        CreateMap<VelraNo.Application.DTOs.Requests.Factor.AddSaleFactorDto, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor.AccountingAddSaleFactorModel.Request>();
        CreateMap<VelraNo.Application.DTOs.Requests.Material.CreateMaterialDto, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials.AccountingAddMaterialModel.Request>();
        CreateMap<VelraNo.Application.DTOs.Requests.MaterialUnitType.CreateMaterialUnitTypeRequest, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes.AccountingAddMaterialUnitTypeModel.Request>();
        // A missing material price becomes 0: MaterialPrice null gives Price 0, and 1200 gives
        // 1200.
        CreateMap<VelraNo.Application.DTOs.Requests.Factor.AddSaleFactorRowDto, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor.AccountingAddSaleFactorModel.Row>()
            .ForMember(d => d.Price, o => o.MapFrom(s => s.MaterialPrice ?? 0));
        CreateMap<VelraNo.Application.DTOs.Requests.Factor.EditSaleFactorDto, VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor.AccountingUpdateSaleFactorModel.Request>();
        CreateMap<VelraNo.Application.ExternalServices.AlbenorAccounting.AccountingSalesOverviewByCustomerModel.Response, VelraNo.Application.DTOs.Requests.SaleFactors.SalesOverviewByCustomerResponse>();
        CreateMap<VelraNo.Application.ExternalServices.AlbenorAccounting.AccountingSalesOverviewByMaterialModel.Response, VelraNo.Application.DTOs.Requests.SaleFactors.SaleOverviewByMaterialResponse>();
        CreateMap<VelraNo.Application.ExternalServices.AlbenorAccounting.AccountingSalesOverviewByProfitAndLossModel.Response, VelraNo.Application.DTOs.Requests.SaleFactors.SaleOverviewByProfitAndLossResponse>();
        // Open generic map, closed at use for any pair of item types. Members that hold the item
        // type go through the maps registered for those types.
        CreateMap(typeof(VelraNo.Services.Responses.PagedList.PagedList<>), typeof(VelraNo.Services.Responses.PagedList.PagedList<>));
    }
}
