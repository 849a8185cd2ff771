/*
 * Declares AutoMapper maps for report service groups and for report rows and Excel exports. These
 * cover receptions, done services, used materials, sale factors, warehouse items, bank payments,
 * device use, department finance and assistant salary. Several export rows are mapped from an
 * already mapped report response rather than from the entity, so a rule written on the response
 * map carries through into the export.
 */
using AutoMapper;
using VelraNo.Application.DTOs.Requests.ReportServiceGroup;
using VelraNo.Application.DTOs.Responses.ReportServiceGroup;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Report;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the report services; members are matched by name unless a ForMember says otherwise.
/// </summary>
public class ReportMappingProfile : Profile
{
    public ReportMappingProfile()
    {
        // Report service group requests, including their service entries, copy by name into the
        // entities, and the group maps back out to its response the same way.
        CreateMap<AddReportServiceGroupRequestDto, ReportServiceGroup>();
        CreateMap<UpdateReportServiceGroupRequestDto, ReportServiceGroup>();
        CreateMap<ReportServiceGroupServiceDto, ReportServiceGroupService>();
        CreateMap<ReportServiceGroup, GetReportServiceGroupResponseDto>();
        // The custom name is the first of the service's custom ids that are loaded, which the
        // query limits to the current center.
        CreateMap<ReportServiceGroupService, GetReportServiceGroupServiceResponseDto>()
            .ForMember(d => d.ServiceDetailName, o => o.MapFrom(s => s.ServiceDetail.GetName()))
            .ForMember(d => d.ServiceDetailCustomName, o => o.MapFrom(s => s.ServiceDetail.ServiceDetailCustomIds.Select(c => c.CustomName).FirstOrDefault()));

        // The ReportService's report rows and Excel exports.
        CreateMap<Reception, ReceptionReportResponse>();
        // Both reception export shapes add the patient's full name, built as first name, a space
        // and last name from Patient.User.
        CreateMap<Reception, ExportReceptionReportModel>()
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Patient.User.FirstName + " " + s.Patient.User.LastName));
        CreateMap<Reception, ReceptionReportExportResponse>()
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Patient.User.FirstName + " " + s.Patient.User.LastName));
        // Done services map by name onto the report row and the export row.
        CreateMap<DoneService, DoneServicesReportResponse>();
        CreateMap<DoneService, ExportReceptionDoneServicesModel>();
        // Used materials read the patient, doctor and creator names through the reception, and the
        // material and insurance through the material-insurance pair. RoomName is ignored and
        // stays at its default.
        CreateMap<UsedMaterial, UsedMaterialReportResponse>()
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Reception.Patient.User.FirstName + " " + s.Reception.Patient.User.LastName))
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Reception.Doctor.User.FirstName + " " + s.Reception.Doctor.User.LastName))
            .ForMember(d => d.CreatorFullName, o => o.MapFrom(s => s.Reception.Creator.FirstName + " " + s.Reception.Creator.LastName))
            .ForMember(d => d.InsuranceName, o => o.MapFrom(s => s.MaterialInsuranceAmount.Insurance.Name))
            .ForMember(d => d.InsuranceId, o => o.MapFrom(s => s.MaterialInsuranceAmount.InsuranceId))
            .ForMember(d => d.MaterialName, o => o.MapFrom(s => s.MaterialInsuranceAmount.Material.Name))
            .ForMember(d => d.MaterialId, o => o.MapFrom(s => s.MaterialInsuranceAmount.MaterialId))
            .ForMember(d => d.CustomReceptionId, o => o.MapFrom(s => s.Reception.CustomId))
            .ForMember(d => d.RoomName, o => o.Ignore());
        // The export row copies the finished report response, so the names and ids set by the
        // rules above appear in it too.
        CreateMap<UsedMaterialReportResponse, ExportUsedMaterialReportModel>();
        // Sale rows take the customer from the factor's patient and Price from UnitPrice. Count is
        // cast to int, so any fraction is cut toward zero: 2.7 gives 2. A null factor CustomId
        // becomes 0.
        CreateMap<SaleFactorDetail, SaleFactorDetailReportResponse>()
            .ForMember(d => d.CustomerName, o => o.MapFrom(s => s.Factor.Patient.User.FirstName + " " + s.Factor.Patient.User.LastName))
            .ForMember(d => d.MaterialName, o => o.MapFrom(s => s.MaterialInsuranceAmount.Material.Name))
            .ForMember(d => d.MaterialId, o => o.MapFrom(s => s.MaterialInsuranceAmount.MaterialId))
            .ForMember(d => d.Price, o => o.MapFrom(s => s.UnitPrice))
            .ForMember(d => d.Count, o => o.MapFrom(s => (int)s.Count))
            .ForMember(d => d.SaleDate, o => o.MapFrom(s => s.Factor.SaleDate))
            .ForMember(d => d.CustomFactorId, o => o.MapFrom(s => s.Factor.CustomId ?? 0));
        // The warehouse row takes the factor's supplementary insurance Title, and its Excel row is
        // copied from this result in the next map.
        CreateMap<SaleFactorDetail, GetWareHouseMaterialDto>()
            .ForMember(d => d.FactorSupplementInsuranceTitle, o => o.MapFrom(s => s.Factor.SupplementInsurance.Title));
        CreateMap<GetWareHouseMaterialDto, GetWareHouseDrugReportExportToExcel>();
        // A reception payment feeds both the bank report list entry and its Excel row directly, by
        // member name.
        CreateMap<ReceptionPayment, BanksReportResponse.PaymentsListResponse>();
        CreateMap<ReceptionPayment, GetBankReportExportToExcel>();
        CreateMap<GetPatientReceptionReportResponseDetailsDto, GetPatientReceptionReportResponseExportDto>();
        CreateMap<DoctorFinancialAmountServiceResponseDto, GetDoctorFinancialAmountExportToExcelResponseDto>();
        // Used-device records go straight to both the report row and the export row by name.
        CreateMap<DoneServiceUsedDevice, GetServiceDeviceReportDto>();
        CreateMap<DoneServiceUsedDevice, GetServiceDeviceReportExportDto>();
        // Department finance and assistant salary exports are copied by name from the detail rows
        // of their already built responses.
        CreateMap<GetFinancialReportByDepartmentsResponse.ListDetail, GetFinancialReportByDepartmentsExportResponse>();
        CreateMap<DTOs.Responses.AssistantSalary.GetAssistantSalaryResponse.ListDetail, DTOs.Responses.AssistantSalary.GetAssistantSalaryExportResponse>();
    }
}
