/*
 * Request DTOs are mapped onto domain entities, and entities onto response and export rows, for
 * the stock, pharmacy sale, purchase, transfer and stock-count services. Each edit map that uses
 * IncludeBase reuses its create map, so a rule set on the create map also applies to the edit.
 * Some values are worked out during mapping: a factor's balance, a transfer's total count and a
 * count's shortages and surpluses. Where a request date may be missing, the map falls back to the
 * destination's current value, so the result depends on whether a new or an already loaded entity
 * is passed in.
 */
using AutoMapper;
using VelraNo.Application.DTOs.Requests.CenterServiceMaterial;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.MaterialCustomCode;
using VelraNo.Application.DTOs.Requests.MaterialGroup;
using VelraNo.Application.DTOs.Requests.MaterialPacks;
using VelraNo.Application.DTOs.Requests.MaterialUnitType;
using VelraNo.Application.DTOs.Requests.WareHouse;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Requests.Pharmacy;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Material;
using VelraNo.Application.DTOs.Responses.MaterialCustomCode;
using VelraNo.Application.DTOs.Responses.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Responses.WareHouse;
using VelraNo.Application.DTOs.Requests.WareHouseRotation;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Application.DTOs.Responses.WareHouseRelease;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the material, warehouse, insurance amount and pharmacy factor services; members are
/// matched by name unless a ForMember says otherwise. A material's picture travels as Base64 text.
/// </summary>
public class WareHouseMappingProfile : Profile
{
    public WareHouseMappingProfile()
    {
        // Null or empty text gives no picture rather than an empty array, and AllowNull keeps that
        // null instead of AutoMapper's empty substitute; text that is not valid Base64 makes
        // Convert.FromBase64String throw, so the mapping fails. CustomIds are never taken from the
        // request, so the destination's list stays as it was.
        CreateMap<CreateMaterialDto, Material>()
            .ForMember(d => d.Picture, o => { o.AllowNull(); o.MapFrom(s => string.IsNullOrEmpty(s.Picture) ? null : Convert.FromBase64String(s.Picture)); })
            .ForMember(d => d.CustomIds, o => o.Ignore());
        // IncludeBase brings in the create map's picture and CustomIds rules, which needs
        // EditMaterialDto to derive from CreateMaterialDto.
        CreateMap<EditMaterialDto, Material>()
            .IncludeBase<CreateMaterialDto, Material>();
        // The group name is read through the material's MaterialGroup, so the group must be loaded
        // or projected for the name to be filled.
        CreateMap<Material, MaterialListForResponse>()
            .ForMember(d => d.MaterialGroupName, o => o.MapFrom(s => s.MaterialGroup.Title));
        // The picture goes back to Base64 text, and a missing picture stays null; for example the
        // bytes 1, 2, 3 become "AQID".
        CreateMap<Material, MaterialForResponse>()
            .ForMember(d => d.MaterialGroupName, o => o.MapFrom(s => s.MaterialGroup.Title))
            .ForMember(d => d.Picture, o => o.MapFrom(s => s.Picture == null ? null : Convert.ToBase64String(s.Picture)));

        // The unit names, unit and group ids and price are read through the material; a missing
        // sale price becomes 0 here, while the export map below casts it to long? so that it stays
        // empty. ExpireDates is left unmapped and keeps the response's default.
        CreateMap<WareHouseMaterials, GetWareHouseMaterialResponse>()
            .ForMember(d => d.MainUnitTypeName, o => o.MapFrom(s => s.Material.MaterialUnitType.Title))
            .ForMember(d => d.SubUnitTypeName, o => o.MapFrom(s => s.Material.SubUnitType.Title))
            .ForMember(d => d.MaterialUnitTypeId, o => o.MapFrom(s => s.Material.MaterialUnitTypeId))
            .ForMember(d => d.MaterialGroupId, o => o.MapFrom(s => s.Material.MaterialGroupId))
            .ForMember(d => d.SalePrice, o => o.MapFrom(s => s.Material.SalePrice ?? 0))
            .ForMember(d => d.ExpireDates, o => o.Ignore());
        // Only members with matching names are filled, so nothing is read through the material
        // here.
        CreateMap<WareHouseMaterials, GetDepartmentMaterialResponse>();
        // The stock export's rows, with the unit names, ids and price of the material.
        CreateMap<WareHouseMaterials, GetWareHouseMaterialExportResponse>()
            .ForMember(d => d.MainUnitTypeName, o => o.MapFrom(s => s.Material.MaterialUnitType.Title))
            .ForMember(d => d.SubUnitTypeName, o => o.MapFrom(s => s.Material.SubUnitType.Title))
            .ForMember(d => d.MaterialUnitTypeId, o => o.MapFrom(s => s.Material.MaterialUnitTypeId))
            .ForMember(d => d.MaterialGroupId, o => o.MapFrom(s => s.Material.MaterialGroupId))
            .ForMember(d => d.SalePrice, o => o.MapFrom(s => (long?)s.Material.SalePrice));

        // A movement without a date keeps the entity's own (now).
        CreateMap<AddWareHouseTransactionDto, WarehouseTransaction>()
            .ForMember(d => d.CreateDate, o => o.MapFrom((s, d) => s.CreateDate ?? d.CreateDate));
        // These maps copy every member whose name matches, so an edit mapped onto a loaded entity
        // overwrites those members, null values included.
        CreateMap<CreateWareHouseDto, Warehouse>();
        CreateMap<EditWareHouseDto, Warehouse>();
        CreateMap<Warehouse, WareHouseResponse>();
        CreateMap<AddMaterialGroupDto, MaterialGroup>();
        CreateMap<EditMaterialGroupDto, MaterialGroup>();
        CreateMap<MaterialGroup, GetMaterialGroupResponse>();
        // A unit's Description is its Comment.
        CreateMap<CreateMaterialUnitTypeRequest, MaterialUnitType>()
            .ForMember(d => d.Comment, o => o.MapFrom(s => s.Description));
        // The update inherits the Description to Comment rule from the create map.
        CreateMap<UpdateMaterialUnitTypeRequest, MaterialUnitType>()
            .IncludeBase<CreateMaterialUnitTypeRequest, MaterialUnitType>();
        CreateMap<MaterialUnitType, GetMaterialUnitTypeResponse>();
        CreateMap<AddMaterialCustomCodeDto, MaterialCustomCode>();
        CreateMap<UpdateMaterialCustomCodeDto, MaterialCustomCode>();
        // InsuranceName flattens by name (Insurance.Name).
        CreateMap<MaterialCustomCode, GetMaterialCustomCodeDto>();
        CreateMap<CreateMaterialPackRequest, MaterialPack>();
        CreateMap<UpdateMaterialPackRequest, MaterialPack>();
        CreateMap<MaterialPack, GetMaterialPackByIdResponse>();
        // The title is the material's name, reached through the pack item's insurance amount row.
        CreateMap<MaterialPackMaterial, MaterialPackMaterialResponse>()
            .ForMember(d => d.Title, o => o.MapFrom(s => s.MaterialInsuranceAmount.Material.Name));
        CreateMap<MaterialPack, GetMaterialPackResponse>();
        CreateMap<MaterialPackMaterialDto, MaterialPackMaterial>();

        CreateMap<UpdateCenterServiceMaterialDto, CenterServiceMaterial>();

        CreateMap<AddMaterialInsuranceAmountDto, MaterialInsuranceAmount>();
        CreateMap<UpdateMaterialInsuranceAmountDto, MaterialInsuranceAmount>();
        // The group name goes through the material to its group, and the supplement insurance name
        // is that insurer's Title.
        CreateMap<MaterialInsuranceAmount, MaterialInsuranceAmountForResponse>()
            .ForMember(d => d.MaterialGroupName, o => o.MapFrom(s => s.Material.MaterialGroup.Title))
            .ForMember(d => d.SupplementInsuranceName, o => o.MapFrom(s => s.SupplementInsurance.Title));

        // The element maps that AutoMapper uses for any members that are collections of these
        // types.
        CreateMap<SaleFactorDetailDto, SaleFactorDetail>();
        CreateMap<FactorPayments, SaleFactorPayment>();
        // A factor's balance is what is left to pay of it, the debt its lists filter on.
        CreateMap<CreatePharmacyFactorDto, SaleFactor>()
            .ForMember(d => d.Balance, o => o.MapFrom(s => s.Payable - s.Paid));
        // The update inherits Balance = Payable - Paid; for example a payable of 500000 with
        // 200000 paid gives a balance of 300000, and an overpayment gives a negative balance.
        CreateMap<UpdatePharmacyFactorDto, SaleFactor>()
            .IncludeBase<CreatePharmacyFactorDto, SaleFactor>();
        // Names are the users' first and last names; InsuranceName, SupplementInsuranceTitle and
        // BankName flatten by name.
        CreateMap<SaleFactor, GetPharmacyFactorByIdDto>()
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Patient.User.FirstName + " " + s.Patient.User.LastName))
            .ForMember(d => d.PharmacyDoctorFullName, o => o.MapFrom(s => s.PharmacyDoctor.User.FirstName + " " + s.PharmacyDoctor.User.LastName));
        // The material id and name come through the detail's insurance amount row rather than from
        // the detail itself.
        CreateMap<SaleFactorDetail, GetPharmacyFactorByIdDto.Detail>()
            .ForMember(d => d.MaterialId, o => o.MapFrom(s => s.MaterialInsuranceAmount.MaterialId))
            .ForMember(d => d.MaterialName, o => o.MapFrom(s => s.MaterialInsuranceAmount.Material.Name));
        CreateMap<SaleFactorPayment, GetPharmacyFactorByIdDto.Payment>();
        // The list row uses the same name rules as the by-id map, with each full name being the
        // first name, a space and the last name.
        CreateMap<SaleFactor, GetPharmacyFactorDto>()
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Patient.User.FirstName + " " + s.Patient.User.LastName))
            .ForMember(d => d.PharmacyDoctorFullName, o => o.MapFrom(s => s.PharmacyDoctor.User.FirstName + " " + s.PharmacyDoctor.User.LastName));
        // A sale without a date keeps the factor's own; an edit takes the same rules.
        CreateMap<AddSaleFactorDto, SaleFactor>()
            .ForMember(d => d.SaleDate, o => o.MapFrom((s, d) => s.SaleDate ?? d.SaleDate))
            .ForMember(d => d.Balance, o => o.MapFrom(s => s.Payable - s.Paid));
        // The edit inherits both rules, so mapped onto a stored factor with no SaleDate it keeps
        // the stored date, and its balance is worked out again from the request's Payable and
        // Paid.
        CreateMap<EditSaleFactorDto, SaleFactor>()
            .IncludeBase<AddSaleFactorDto, SaleFactor>();
        // PersonFullName is whatever the factor's GetPersonName returns.
        CreateMap<SaleFactor, SaleFactorResponse>()
            .ForMember(d => d.SupplementInsuranceName, o => o.MapFrom(s => s.SupplementInsurance.Title))
            .ForMember(d => d.PersonFullName, o => o.MapFrom(s => s.GetPersonName()));
        // IncludeBase gives the single factor the list row's supplement insurance and person name
        // rules.
        CreateMap<SaleFactor, SingleSaleFactorResponse>()
            .IncludeBase<SaleFactor, SaleFactorResponse>();
        // Sale payments go back to the same FactorPayments shape that a request's payments arrive
        // in.
        CreateMap<SaleFactorPayment, FactorPayments>();
        // The same material id and name rules as the by-id detail, for the factor response's
        // detail rows.
        CreateMap<SaleFactorDetail, SaleFactorDetailResponse>()
            .ForMember(d => d.MaterialId, o => o.MapFrom(s => s.MaterialInsuranceAmount.MaterialId))
            .ForMember(d => d.MaterialName, o => o.MapFrom(s => s.MaterialInsuranceAmount.Material.Name));
        // A transfer's Count is the sum of its materials' counts.
        CreateMap<AddWarehouseTransferDto, WarehouseTransfer>()
            .ForMember(d => d.Count, o => o.MapFrom(s => s.Materials.Sum(m => m.Count)));
        // The update inherits the total count; for example materials with counts 3 and 5 give a
        // Count of 8, and an empty list gives 0.
        CreateMap<UpdateWarehouseTransferDto, WarehouseTransfer>()
            .IncludeBase<AddWarehouseTransferDto, WarehouseTransfer>();
        // Warehouse titles flatten by name; the users' names are their first and last names, and the
        // materials are the transfer's transactions (one a material once the service drops the pair's twin).
        CreateMap<WarehouseTransfer, GetWarehouseTransferByIdResponse>()
            .ForMember(d => d.TransfereeUserName, o => o.MapFrom(s => s.TransfereeUser.FirstName + " " + s.TransfereeUser.LastName))
            .ForMember(d => d.DeliveryUserName, o => o.MapFrom(s => s.DeliveryUser.FirstName + " " + s.DeliveryUser.LastName))
            .ForMember(d => d.Materials, o => o.MapFrom(s => s.WareHouseTransactions));
        // Each transaction becomes one material item by member names.
        CreateMap<WarehouseTransaction, GetWarehouseTransferByIdResponse.MaterialItem>();
        // The export row takes the same user names but no material list.
        CreateMap<WarehouseTransfer, GetWarehouseTransferExportResponse>()
            .ForMember(d => d.TransfereeUserName, o => o.MapFrom(s => s.TransfereeUser.FirstName + " " + s.TransfereeUser.LastName))
            .ForMember(d => d.DeliveryUserName, o => o.MapFrom(s => s.DeliveryUser.FirstName + " " + s.DeliveryUser.LastName));

        // Warehouse, releaser/receiver names, material names and the factor's columns flatten by name.
        CreateMap<WareHouseRelease, GetWareHouseReleaseResponse>();
        CreateMap<WarehouseTransaction, GetWareHouseReleaseItemResponse>();
        CreateMap<PurchaseFactor, PurchaseFactorResponse>();
        // The service fills the details itself.
        CreateMap<PurchaseFactor, SinglePurchaseFactorResponse>()
            .ForMember(d => d.Details, o => o.Ignore());
        // Purchase payments share the FactorPayments shape with sale payments.
        CreateMap<PurchaseFactorPayment, FactorPayments>();
        CreateMap<PurchaseFactorDetail, PurchaseFactorDetailResponse>();
        CreateMap<PurchaseFactorDetail, PurchaseFactorDetailListResponse>();

        // On an update the counted materials are replaced by the request's.
        CreateMap<WarehouseRotationMaterialDto, WarehouseRotationMaterial>();
        // The rotation's materials map item by item through the WarehouseRotationMaterialDto map
        // above.
        CreateMap<CreateWareHouseRotationDto, WarehouseRotation>();
        CreateMap<UpdateWareHouseRotationDto, WarehouseRotation>();
        // The lists are projected: the entity's computed counts are written as sums the database can run.
        CreateMap<WarehouseRotation, GetWarehouseRotationListResponse>()
            .ForMember(d => d.DeductionCount, o => o.MapFrom(s => s.Materials.Sum(m => m.CountedNumber < m.CountInApp ? m.CountInApp - m.CountedNumber : 0)))
            .ForMember(d => d.AdditionCount, o => o.MapFrom(s => s.Materials.Sum(m => m.CountedNumber > m.CountInApp ? m.CountedNumber - m.CountInApp : 0)));
        // The same sums as the list: a material counted at 7 against 10 in the app adds 3 to
        // DeductionCount, and one counted at 12 against 10 adds 2 to AdditionCount, and a match
        // adds nothing to either.
        CreateMap<WarehouseRotation, GetWarehouseRotationListExportResponse>()
            .ForMember(d => d.DeductionCount, o => o.MapFrom(s => s.Materials.Sum(m => m.CountedNumber < m.CountInApp ? m.CountInApp - m.CountedNumber : 0)))
            .ForMember(d => d.AdditionCount, o => o.MapFrom(s => s.Materials.Sum(m => m.CountedNumber > m.CountInApp ? m.CountedNumber - m.CountInApp : 0)));
        CreateMap<WarehouseRotation, GetWarehouseRotationResponse>();
        // Each counted material of a single rotation maps by member names.
        CreateMap<WarehouseRotationMaterial, GetWarehouseRotationResponse.MaterialItem>();
    }
}
