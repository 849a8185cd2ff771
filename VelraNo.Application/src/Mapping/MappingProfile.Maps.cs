using AutoMapper;
using VelraNo.Application.DTOs;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.CustomLabWorkLists;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.EmployeeSalary;
using VelraNo.Application.DTOs.Requests.Laboratory;
using VelraNo.Application.DTOs.Requests.MaterialPacks;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.Pharmacy;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.SecretarySalary;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Domain.Entities.SupplementaryInsurances;
#if MAPS_OF_ABSENT_TYPES // maps naming types or members that no file holds; kept out of the build
using OutPatientDoctorVisitRequest = VelraNo.Application.DTOs.Requests.OutPatient.OutPatientDoctorVisitRequest;
#endif
using VelraNo.Application.DTOs.Requests.DoctorDepartment;
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Domain.Entities.Departments;
using GetClinicSettingResult = VelraNo.Application.DTOs.Responses.Clinic.ClinicForResponse;
using CreateDepartmentRequest = VelraNo.Application.DTOs.Requests.Departmetns.AddDepartmentDto;
using UpdateDepartmentRequest = VelraNo.Application.DTOs.Requests.Departmetns.UpdateDepartmentDto;
using GetDoctorDepartmentResponse = VelraNo.Application.DTOs.Requests.DoctorDepartment.GetDoctorDepartmentDto;

namespace VelraNo.Application.Mapping;

public partial class MappingProfile : Profile
{
	/// <summary>
	/// Convention maps members with matching names. Each ForMember below sets a member whose source
	/// differs in name or shape, or one that is ignored.
	/// </summary>
	public MappingProfile()
	{
		#region Clinics

		// ----------------------------------------------------------
		// Clinic (Center setting)
#if MAPS_OF_ABSENT_TYPES // maps naming types or members that no file holds; kept out of the build
		CreateMap<Clinic, CenterSettingDTO>()
			.ForMember(c => c.PharmacyPrescriptionPageConfig, opt => opt.MapFrom(u => u.PharmacyPrescriptionPageConfig!.PrescriptionConfig))
			.ForMember(c => c.LaboratoryPrintPageConfig, opt => opt.MapFrom(u => u.LabPrintPageConfig!.LabPrintConfig))
			.ForMember(c => c.PharmacyPrescriptionPrintPageConfig, opt => opt.MapFrom(u => u.PharmacyPrescriptionPrintPageConfig!.PharmacyPrescriptionPrintConfig))
			.ForMember(c => c.ParaClinicReportSettings, opt => opt.MapFrom(u => u.ParaClinicReportSettings!.Select(p => new ParaClinicReportSettingDto
			{
				Id = p.Id,
				FooterHeight = p.FooterHeight,
				HeaderHeight = p.HeaderHeight,
				FooterFile = p.FooterFile != null ? Convert.ToBase64String(p.FooterFile) : null,
				HeaderFile = p.HeaderFile != null ? Convert.ToBase64String(p.HeaderFile) : null,
				DepartmentId = p.DepartmentId,
				CenterId = p.CenterId,
			})));
#endif

		// A null logo stays null. Otherwise the bytes become Base64 text, so {1,2,3} gives "AQID".
		CreateMap<Clinic, GetClinicSettingResult>()
			.ForMember(u => u.Logo, opt => opt.MapFrom(u => u.Logo == null ? null : Convert.ToBase64String(u.Logo)));

#if MAPS_OF_ABSENT_TYPES // maps naming types or members that no file holds; kept out of the build
		// A null or empty Logo gives a null byte array. Any other text must be valid Base64, or
		// Convert.FromBase64String throws a FormatException during mapping.
		CreateMap<CreateCenterSettingForm, Clinic>()
			.ForMember(u => u.Logo, opt => opt.MapFrom(u => string.IsNullOrEmpty(u.Logo) ? null : Convert.FromBase64String(u.Logo)));
#endif

		// ----------------------------------------------------------
		// Clinic (Recently added)
		CreateMap<Clinic, GetReceptionReceiptMetaDataResponse.ReceiptMetaDataDto>()
			.ForMember(u => u.CenterInfo, opt => opt.MapFrom(c => c));

		// Same logo rule as the settings result: null stays null and bytes become Base64.
		CreateMap<Clinic, GetReceptionReceiptMetaDataResponse.CenterInfoDto>()
			.ForMember(c => c.Logo, opt => opt.MapFrom(u => u.Logo == null ? null : Convert.ToBase64String(u.Logo)));
	
		#endregion

#if REPEATED_MAPS // repeats of the ParaClinicReportSetting maps ClinicMappingProfile holds (with AllowNull); kept out of the build
		#region CenterSetting

		// Header and footer images leave as Base64 strings. A null file maps to null rather than
		// an empty string.
		CreateMap<ParaClinicReportSetting, ParaClinicReportSettingDto>()
	.ForMember(d => d.FooterFile, opt => opt.MapFrom(u => u.FooterFile != null ? Convert.ToBase64String(u.FooterFile) : null))
	.ForMember(d => d.HeaderFile, opt => opt.MapFrom(u => u.HeaderFile != null ? Convert.ToBase64String(u.HeaderFile) : null));

		// This reverses the map above. Null or empty text gives null bytes, and non-Base64 text
		// throws.
		CreateMap<ParaClinicReportSettingDto, ParaClinicReportSetting>()
			.ForMember(d => d.HeaderFile, opt => opt.MapFrom(u => string.IsNullOrEmpty(u.HeaderFile) ? null : Convert.FromBase64String(u.HeaderFile)))
			.ForMember(d => d.FooterFile, opt => opt.MapFrom(u => string.IsNullOrEmpty(u.FooterFile) ? null : Convert.FromBase64String(u.FooterFile)));

		#endregion
#endif

#if MAPS_OF_ABSENT_TYPES // maps naming types or members that no file holds; kept out of the build
		#region Insurance

		CreateMap<DiabeticsServiceCode, GetInsuranceResponse>();

		#endregion

		#region Packages

		// RoleTitles uses the role's DisplayName, so each access row needs its Role loaded.
		CreateMap<ConsumptionPack, GetConsumptionPackResponse>()
			.ForMember(u => u.RoleTitles, opt => opt.MapFrom(u => u.ConsumptionPackRoleAccesses.Select(r => r.Role.DisplayName)));

		// The join rows are flattened to their targets. Material products are reached through
		// ProductInsuranceAmount, which must be loaded along with its Product.
		CreateMap<ConsumptionPack, GetConsumptionPackByIdResponse>()
			.ForMember(u => u.ServiceDetails, opt => opt.MapFrom(u => u.ConsumptionPackServices.Select(c => c.ServiceDetail)))
			.ForMember(u => u.ConsumptionPackMaterialProducts, opt => opt.MapFrom(u => u.ConsumptionPackMaterialProduct.Select(c => c.ProductInsuranceAmount.Product)));

		// products
		CreateMap<Product, GetProductForConsumptionPackResponse>();

		// The group title comes from the sub group's parent group, so both levels must be loaded.
		CreateMap<ConsumptionPack, ConsumptionPacksListResponseDto>()
			.ForMember(dest => dest.ProductGroupTitle, opt => opt.MapFrom(src => src.ProductSubGroup.ProductGroup.Title))
			.ForMember(dest => dest.ProductSubGroupTitle, opt => opt.MapFrom(src => src.ProductSubGroup.Title));

		CreateMap<CustomConsumptionPack, GetCustomConsumptionPackResponse>();

		// This mirrors the consumption pack map for the custom pack's own join collections.
		CreateMap<CustomConsumptionPack, GetCustomConsumptionPackByIdResponse>()
			.ForMember(u => u.ServiceDetails, opt => opt.MapFrom(u => u.CustomConsumptionPackServices.Select(c => c.ServiceDetail)))
			.ForMember(u => u.CustomConsumptionPackMaterialProducts, opt => opt.MapFrom(u => u.CustomConsumptionPackMaterialProducts.Select(c => c.ProductInsuranceAmount.Product)));

		#endregion

		#region Authorities

		CreateMap<Permission, GetPermissionResponse>();
		CreateMap<Permission, GetPermissionByIdResponse>();


		#endregion
#endif

		#region Department

		CreateMap<Department, GetDepartmentResponse>();
		CreateMap<CreateDepartmentRequest, Department>();
		CreateMap<UpdateDepartmentRequest, Department>();

		#endregion

#if MAPS_OF_ABSENT_TYPES // maps naming types or members that no file holds; kept out of the build
		#region DoctorCategory

		CreateMap<DoctorCategory, GetDoctorCategoryResponse>();

		// The member name doctorServices is used as it stands. It receives the ServiceDetail of
		// each join row.
		CreateMap<DoctorCategory, GetDoctorCategoryByIdResponse>()
			.ForMember(u => u.doctorServices, opt => opt.MapFrom(u => u.DoctorCategoryServices.Select(d => d.ServiceDetail)));

		// Each id becomes a new join row holding only ServiceDetailId. Duplicate ids give
		// duplicate rows.
		CreateMap<CreateDoctorCategoryRequest, DoctorCategory>()
			.ForMember(u => u.DoctorCategoryServices, opt => opt.MapFrom(u => u.ServiceDetailIds.Select(u => new DoctorCategoryService
			{
				ServiceDetailId = u
			})));

		// Join rows are built fresh from the ids. They are not matched against rows already in the
		// category.
		CreateMap<UpdateDoctorCategoryRequest, DoctorCategory>()
			.ForMember(u => u.DoctorCategoryServices, opt => opt.MapFrom(u => u.ServiceDetailIds.Select(u => new DoctorCategoryService
			{
				ServiceDetailId = u
			})));

		#endregion

		#region HumanDefinition

		// Roles
		CreateMap<Role, GetRoleResponse>()
			.ForMember(u => u.PermissionDetails, opt => opt.MapFrom(x => x.Permissions.Select(x => x.PermissionDetails).ToList()));

		CreateMap<Role, GetRoleByIdResponse>()
			.ForMember(u => u.PermissionDetails, opt => opt.MapFrom(x => x.Permissions.Select(x => x.PermissionDetails).ToList()));

		// Users
		CreateMap<User, GetUserResponse>()
			.ForMember(u => u.RoleTitles, opt => opt.MapFrom(u => u.UserRoleAccesses.Select(x => x.Role.Title).ToList()));

		CreateMap<User, GetDoctorResponse>()
			.ForMember(u => u.RoleTitles, opt => opt.MapFrom(u => u.UserRoleAccesses.Select(x => x.Role.Title).ToList()));

		// Ids are read straight from the join rows, so only the join collections need loading
		// here.
		CreateMap<User, GetUserByIdResponse>()
			.ForMember(u => u.RoleIds, opt => opt.MapFrom(u => u.UserRoleAccesses.Select(r => r.RoleId).ToList()))
			.ForMember(u => u.DepartmentIds, opt => opt.MapFrom(d => d.DepartmentWorkshops.Select(u => u.DepartmentId).ToList()));

		// CRM Users
		CreateMap<Core.ExternalServices.Bpm.User, InfraioUserResponse>();

		// The external record must not overwrite the local key or these collections, so this map
		// leaves them untouched.
		CreateMap<InfraioUserResponse, User>()
			.ForMember(u => u.Id, opt => opt.Ignore())
			.ForMember(u => u.VisitPrices, opt => opt.Ignore())
			.ForMember(u => u.MarketingLks, opt => opt.Ignore())
			.ForMember(u => u.DoctorServices, opt => opt.Ignore());

		#endregion

		#region Pharmacy

		CreateMap<PrescriptionItemLog, PrescriptionItemRequest>();

		#endregion
#endif

		#region DoctorDepartment 

		// DepartmentName is flattened from the Department navigation, so it must be loaded.
		CreateMap<DoctorDepartment, GetDoctorDepartmentResponse>()
			.ForMember(u => u.DepartmentName, opt => opt.MapFrom(u => u.Department.Title));

		#endregion

#if MAPS_OF_ABSENT_TYPES // maps naming types or members that no file holds; kept out of the build
		#region OutPatient

		// OutPatientReceptions
		CreateMap<Domain.Entities.OutPatient, OutPatientDoctorVisitRequest>()
			.ForMember(u => u.LegalHeirId, opt => opt.MapFrom(u => u.LegalHeirId))
			.ForMember(u => u.HeirName, opt => opt.MapFrom(u => u.Name))
			.ForMember(u => u.HeirNationalId, opt => opt.MapFrom(u => u.NationalId))
			.ForMember(u => u.HeirMobile, opt => opt.MapFrom(u => u.Mobile))
			.ForMember(u => u.Title, opt => opt.MapFrom(u => u.DoctorVisit.Title))
			.ForMember(u => u.Prescription, opt => opt.MapFrom(u => u.DoctorVisit.Prescription));

		#endregion

		#region SupplyChain

		// product groups
		CreateMap<ProductGroup, ProductGroupByProductSubGroupResponseDto>();

		CreateMap<CustomDepartment, GetUserCustomDepartmentResponseDto>()
			.ForMember(u => u.DepartmentName, opt => opt.MapFrom(u => u.Department.Title));

		#endregion

		#region Equipment Management

		// DepartmentId is read through the navigation, not the foreign key, so Department must be
		// loaded.
		CreateMap<Inventory, GetInventoryResponseDto>()
			.ForMember(u=> u.DepartmentId, opt => opt.MapFrom(u => u.Department.Id))
			.ForMember(u => u.DepartmentTitle, opt => opt.MapFrom(u => u.Department.Title));
		CreateMap<Inventory, GetInventoryByIdResponseDto>()
			.ForMember(u => u.DepartmentTitle, opt => opt.MapFrom(u => u.Department.Title));
		CreateMap<Inventory, CreateInventoryResponseDto>();
		CreateMap<Inventory, UpdateInventoryResponseDto>();


		// The names need both UserRoleAccess and its User loaded.
		CreateMap<CustomInventory, GetCustomInventoryResponseDto>()
			.ForMember(u=> u.UserRoleAccessId, opt => opt.MapFrom(u => u.UserRoleAccess.Id))
			.ForMember(u => u.FirstUserName, opt => opt.MapFrom(u => u.UserRoleAccess.User.FirstName))
			.ForMember(u => u.LastUserName, opt => opt.MapFrom(u => u.UserRoleAccess.User.LastName));
		CreateMap<CustomInventory, GetCustomInventoryByIdResponseDto>()
			.ForMember(u => u.FirstUserName, opt => opt.MapFrom(u => u.UserRoleAccess.User.FirstName))
			.ForMember(u => u.LastUserName, opt => opt.MapFrom(u => u.UserRoleAccess.User.LastName));
		CreateMap<CustomInventory, CreatCustomInventoryResponseDto>();
		CreateMap<CustomInventory, UpdateCustomInventoryResponseDto>();
		#endregion

		#region InventoryManagement

		//materials
		CreateMap<Material, GetMaterialResponse>();
		CreateMap<Material, GetMaterialByIdResponse>();
		CreateMap<Material, CreateMaterialResponse>();
		CreateMap<Material, UpdateMaterialResponse>();

		//material category
		CreateMap<Category, GetCategoryResponse>();
		// Names are ordered newest first by Id, so material ids 3, 7, 5 list as 7, 5, 3.
		CreateMap<Category, GetCategoryByIdResponse>()
			.ForMember(u => u.MaterialTitles, opt => opt.MapFrom(u => u.Materials.OrderByDescending(m => m.Id).Select(u => u.Name)));
		CreateMap<Category, CreateCategoryResponse>();
		CreateMap<Category, UpdateCategoryResponse>()
			.ForMember(u => u.MaterialTitles, opt => opt.MapFrom(u => u.Materials.OrderByDescending(m => m.Id).Select(u => u.Name)));

		//material type
		CreateMap<MaterialType, GetMaterialTypeResponse>();
		CreateMap<MaterialType, CreateMaterialTypeResponse>();
		CreateMap<MaterialType, UpdateMaterialTypeResponse>();

		#endregion

		#region Groups

		CreateMap<Group, GroupResponse>();
		CreateMap<CreateGroupRequest, Group>();
		CreateMap<UpdateGroupRequest, Group>();

		#endregion

		#region Container

		CreateMap<Container, ContainerWithGroupResponse>();
		CreateMap<CreateContainerRequest, Container>();
		CreateMap<UpdateContainerRequest, Container>();

		#endregion

		#region DepartmentServiceWorkflow

		CreateMap<DepartmentWorkflowItem, WorkflowItemResponse>();

		// Id is ignored so a request cannot set the row's key.
		CreateMap<WorkflowItemRequest, DepartmentWorkflowItem>()
			.ForMember(u => u.Id, opt => opt.Ignore());

		#endregion
#endif

#if MAPS_OF_ABSENT_TYPES // maps naming types or members that no file holds; kept out of the build
		#region CustomLabWorkList

		CreateMap<CustomLabWorkList, GetCustomLabWorkListResponseDto>()
			.ForMember(u => u.DepartmentId, opt => opt.MapFrom(s => s.Department.Id))
			.ForMember(u => u.DepartmentTitle, opt => opt.MapFrom(s => s.Name));

		// ServiceDetails is filled using the CustomWorkListService map that follows.
		CreateMap<CustomLabWorkList, GetCustomLabWorkListByIdResponseDto>()
			.ForMember(u => u.DepartmentId, opt => opt.MapFrom(s => s.Department.Id))
			.ForMember(u => u.DepartmentTitle, opt => opt.MapFrom(s => s.Department.Title))
			.ForMember(u => u.CenterId, opt => opt.MapFrom(s => s.CenterId))
			.ForMember(u => u.ServiceDetails, opt => opt.MapFrom(s => s.CustomWorkListServices));

		CreateMap<CustomWorkListService, GetCustomLabWorkListByIdResponseDto.ServiceDetailsDto>()
			.ForMember(u => u.Id, opt => opt.MapFrom(s => s.ServiceDetail.Id))
			.ForMember(u => u.Title, opt => opt.MapFrom(s => s.ServiceDetail.Title));

		// The count and reception come from the parent work list, which must be loaded.
		CreateMap<CustomWorkListService, PreparedServiceResult>()
			.ForMember(u => u.AvailableServiceCount, opt => opt.MapFrom(s => s.CustomLabWorkList.Count))
			.ForMember(u => u.ReceptionId, opt => opt.MapFrom(s => s.CustomLabWorkList.ReceptionId));

		#endregion

		#region MaterialPacks

		// This map uses Role.Title, while consumption packs use Role.DisplayName.
		CreateMap<MaterialPack, GetMaterialPackResponse>()
			.ForMember(u => u.RoleTitles, opt => opt.MapFrom(u => u.MaterialPackRoleAccess.Select(r => r.Role.Title)));

		CreateMap<MaterialPack, GetMaterialPackByIdResponse>()
			.ForMember(u => u.ServiceDetails, opt => opt.MapFrom(u => u.MaterialPackServices.Select(c => c.ServiceDetail)));

		// The title is reached through MaterialInsuranceAmount to Material.Name.
		CreateMap<MaterialPackMaterial, MaterialPackMaterialResponse>()
			.ForMember(u => u.Title, opt => opt.MapFrom(m => m.MaterialInsuranceAmount.Material.Name));

		#endregion

		#region Services

		// Department and group titles need ServiceGroup and its Department loaded. ServiceTypes
		// lists one title per join row.
		CreateMap<ServiceDetail, GetServiceResponse>()
			.ForMember(u => u.ServiceDepartment, opt => opt.MapFrom(u => u.ServiceGroup.Department.Title))
			.ForMember(u => u.ServiceGroupTitle, opt => opt.MapFrom(u => u.ServiceGroup.Title))
			.ForMember(u => u.ServiceTypes, opt => opt.MapFrom(u => u.ServiceTypeServiceDetails.Select(s => s.ServiceType.Title)));

		#endregion

		#region DoctorSalary

		// The collection names differ between the entity and the response, so each is mapped
		// explicitly.
		CreateMap<DoctorSalarySetting, GetDoctorSalarySettingResponse>()
			.ForMember(u => u.ServicesAmounts, opt => opt.MapFrom(u => u.DoctorServiceAmounts))
			.ForMember(u => u.DepartmentsAmounts, opt => opt.MapFrom(u => u.DoctorDepartmentAmounts))
			.ForMember(u => u.WorkedShifts, opt => opt.MapFrom(u => u.DoctorWorkShifts));

		CreateMap<WorkedShiftAmountDto, WorkedShiftModel>()
			.ForMember(u => u.Id, opt => opt.Ignore())
			.ForMember(u => u.DoctorWorkShiftId, opt => opt.Ignore())
			.ForMember(u => u.Shift, opt => opt.Ignore());

		CreateMap<WorkedShiftAmountDto, WorkedShiftModel>()
			.ForMember(u => u.Id, opt => opt.Ignore())
			.ForMember(u => u.DoctorDepartmentId, opt => opt.Ignore())
			.ForMember(u => u.Shift, opt => opt.Ignore());

		CreateMap<WorkedShiftAmountDto, WorkedShiftModel>()
			.ForMember(u => u.Id, opt => opt.Ignore())
			.ForMember(u => u.Shift, opt => opt.Ignore());

		#endregion

		#region EmployeeSalary

		CreateMap<EmployeeDeduction, GetEmployeeDeductionResponse>()
			.ForMember(u => u.Title, opt => opt.MapFrom(d => d.Deduction.Name));

		CreateMap<EmployeeSurplusage, GetEmployeeSurplusageResponse>()
			.ForMember(u => u.Title, opt => opt.MapFrom(d => d.Surplusage.Name));

		CreateMap<EmployeeDeduction, GetEmployeeDeductionResponse>()
			.ForMember(u => u.Title, opt => opt.MapFrom(d => d.Deduction.Name));

		CreateMap<EmployeeSurplusage, GetEmployeeSurplusageResponse>()
			.ForMember(u => u.Title, opt => opt.MapFrom(d => d.Surplusage.Name));

		#endregion

		#region SecretarySalary

		// The request's MonthlySalary fills MonthSalarySettings.
		CreateMap<UpdateSecretarySalarySettingRequest, SecretarySalarySetting>()
			.ForMember(u => u.MonthSalarySettings, opt => opt.MapFrom(x => x.MonthlySalary));

		CreateMap<SecretaryDeduction, GetSecretaryDeductionResponse>()
			.ForMember(u => u.Title, opt => opt.MapFrom(d => d.Deduction.Name));

		CreateMap<SecretarySurplusage, GetSecretarySurplusageResponse>()
			.ForMember(u => u.Title, opt => opt.MapFrom(d => d.Surplusage.Name));

		CreateMap<SecretaryCenterService, SecretarySalaryServiceResponse>()
			.ForMember(u => u.Title, opt => opt.MapFrom(m => m.ServiceDetail.Title));

		#endregion

		#region Patient

		CreateMap<Domain.Entities.Reception, GetReceptionResponse>()
			.ForMember(u => u.DoctorRate, opt => opt.MapFrom(u => u.Rate))
			.ForMember(u => u.NoteCount, opt => opt.MapFrom(u => u.DoctorNotes.Count))
			.ForMember(u => u.HospitalizationStatus, opt => opt.MapFrom(m => m.State));

		// TotalQty counts every DoneServices row, whatever its status.
		CreateMap<Domain.Entities.Reception, PatientFullInfo>()
			.ForMember(u => u.DoctorRate, opt => opt.MapFrom(u => u.Rate))
			.ForMember(u => u.Id, opt => opt.MapFrom(u => u.Id))
			.ForMember(u => u.PatientName, opt => opt.MapFrom(u => u.Name))
			.ForMember(u => u.PatientFamily, opt => opt.MapFrom(u => u.Family))
			.ForMember(u => u.IsActive, opt => opt.MapFrom(u => u.IsActive))
			.ForMember(u => u.PatientID, opt => opt.MapFrom(u => u.PatientID))
			.ForMember(u => u.TotalPrice, opt => opt.MapFrom(u => u.TotalPrice))
			.ForMember(u => u.TotalQty, opt => opt.MapFrom(u => u.DoneServices.Count))
			.ForMember(u => u.NoteCount, opt => opt.MapFrom(u => u.DoctorNotes.Count));

		CreateMap<InpatientInfo, Domain.Entities.InPatient>();
		CreateMap<MarringAndRelationshipStatus, MarryingStatus>();

		// Only services with Done status are listed. The voucher must be loaded. Pay is the
		// voucher total minus NotPaid, so 1000 less 200 gives 800. PaidPrice is reduced in the
		// same way.
		CreateMap<Reception, GetPatientFinancialHistoryResponse>()
			.ForMember(u => u.DoneServices, opt => opt.MapFrom(s => s.DoneServices.Where(d => d.Status == DoneServiceStatus.Done)))
			.ForMember(u => u.VoucherTime, opt => opt.MapFrom(s => s.ReceptionVoucher!.CreatedAt))
			.ForMember(u => u.Pay, opt => opt.MapFrom(s => s.ReceptionVoucher!.TotalPrice - s.NotPaid))
			.ForMember(u => u.PaidPrice, opt => opt.MapFrom(s => s.ReceptionVoucher!.PaidPrice - s.NotPaid))
			.ForMember(u => u.VoucherType, opt => opt.MapFrom(s => s.ReceptionVoucher!.Type));

		// Payment and CreditTransaction map to Cash, and every other transaction type maps to
		// Return. Pay and PaidPrice both take the full Amount.
		CreateMap<BankTransaction, GetPatientFinancialHistoryResponse>()
			.ForMember(u => u.DepartmentTitle, opt => opt.MapFrom(s => s.Department.Title))
			.ForMember(u => u.BankTitle, opt => opt.MapFrom(s => s.Bank.Name))
			.ForMember(u => u.ServiceTitle, opt => opt.MapFrom(s => s.Type.ToPersian()))
			.ForMember(u => u.Type, opt => opt.MapFrom(s => s.TransactionType == TransactionType.Payment || s.TransactionType == TransactionType.CreditTransaction ? VoucherType.Cash : VoucherType.Return))
			.ForMember(u => u.VoucherTime, opt => opt.MapFrom(s => s.CreatedAt))
			.ForMember(u => u.Pay, opt => opt.MapFrom(s => s.Amount))
			.ForMember(u => u.PaidPrice, opt => opt.MapFrom(s => s.Amount))
			.ForMember(u => u.VoucherType, opt => opt.MapFrom(s => s.TransactionType == TransactionType.Payment || s.TransactionType == TransactionType.CreditTransaction ? VoucherType.Cash : VoucherType.Return));

		// The referral department needs DoctorVisit and its Department loaded.
		CreateMap<InPatient, InpatientSearchInfo>()
			.ForMember(u => u.ReferralDepartment, opt => opt.MapFrom(m => m.DoctorVisit.Department.Title))
			.ForMember(u => u.InPatientCreationDate, opt => opt.MapFrom(m => m.CreatedAt));

		#endregion

		#region SupplementaryInsurance

		CreateMap<SupplementaryInsurance, GetSupplementaryInsurancesResponse>();

		// Ids are flattened across all contracts, so an id found in two contracts appears twice.
		CreateMap<SupplementaryInsurance, GetSupplementaryInsuranceByIdResponse>()
			.ForMember(u => u.ServiceIds, opt => opt.MapFrom(u => u.SupplementaryInsuranceContracts
			.SelectMany(c => c.SupplementaryInsuranceContractServices.Select(s => s.ServiceDetailId))));

		CreateMap<StandardDrugInfoDTO, StandardDrugInfoDto>();

		#endregion
#endif

		#region Report

		// The result always holds exactly one id. A DepartmentId of 5 gives [5], and null gives
		// [0].
		CreateMap<GetReceptionShiftReportParams, GetReceptionReportParams>()
			.ForMember(u => u.DepartmentIds, opt => opt.MapFrom(s => new[] { s.DepartmentId.HasValue ? s.DepartmentId.Value : 0 }));

		#endregion
	}
}
