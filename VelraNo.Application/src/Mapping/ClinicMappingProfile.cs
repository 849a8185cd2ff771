/*
 * Declares AutoMapper maps between clinic-side entities and their DTOs: center settings, clinics,
 * offices, center services and tariffs, drugs, prescriptions and supplementary insurance contract
 * services. Most maps copy same-named members in one direction, while the center-setting maps run
 * both ways. Stored files and logos are byte arrays but travel as Base64 text, which does not
 * convert by name, so each direction gets its own member rule.
 */
using AutoMapper;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.Clinic;
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.DTOs.Requests.Office;
using VelraNo.Application.DTOs.Requests.PrescribeDrug;
using VelraNo.Application.DTOs.Requests.PrescribedLaboratory;
using VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;
using VelraNo.Application.DTOs.Responses.CenterService;
using VelraNo.Application.DTOs.Responses.CenterTariff;
using VelraNo.Application.DTOs.Responses.Drugs;
using VelraNo.Application.DTOs.Responses.PrescribeDrugs;
using VelraNo.Application.DTOs.Responses.ReasonForReference;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the clinic, office, center setting, center service, drug and reason-for-reference
/// services; members are matched by name unless a ForMember says otherwise. Images travel as
/// Base64 text: a null or empty text gives no image (null, not an empty array), and no image gives null.
/// </summary>
public class ClinicMappingProfile : Profile
{
    public ClinicMappingProfile()
    {
        // ReverseMap also registers CenterSettingDto to CenterSetting with the same by-name
        // matching, so one line covers both reading and saving a setting.
        CreateMap<CenterSetting, CenterSettingDto>().ReverseMap();
        CreateMap<AccountingSetting, AccountingSettingDto>().ReverseMap();
        CreateMap<DailyReportSetting, DailyReportSettingDto>().ReverseMap();
        // Entity to DTO: each stored file becomes Base64 text, and a missing file stays null
        // rather than becoming an empty string. For example, the bytes 1, 2 give "AQI=".
        CreateMap<ParaClinicReportSetting, ParaClinicReportSettingDto>()
            .ForMember(d => d.HeaderFile, o => o.MapFrom(s => s.HeaderFile != null ? Convert.ToBase64String(s.HeaderFile) : null))
            .ForMember(d => d.FooterFile, o => o.MapFrom(s => s.FooterFile != null ? Convert.ToBase64String(s.FooterFile) : null));
        // This direction is declared separately because ReverseMap cannot invert a MapFrom that
        // calls a method. AllowNull keeps a null result as null instead of an empty array. Text
        // that is not valid Base64 makes Convert.FromBase64String throw FormatException, so the
        // whole map fails.
        CreateMap<ParaClinicReportSettingDto, ParaClinicReportSetting>()
            .ForMember(d => d.HeaderFile, o => { o.AllowNull(); o.MapFrom(s => string.IsNullOrEmpty(s.HeaderFile) ? null : Convert.FromBase64String(s.HeaderFile)); })
            .ForMember(d => d.FooterFile, o => { o.AllowNull(); o.MapFrom(s => string.IsNullOrEmpty(s.FooterFile) ? null : Convert.FromBase64String(s.FooterFile)); });

        // Only the request direction is declared for clinics and offices: an empty or missing logo
        // text leaves Logo null, and any other text is stored as its decoded bytes.
        CreateMap<ClinicDto, Clinic>()
            .ForMember(d => d.Logo, o => { o.AllowNull(); o.MapFrom(s => string.IsNullOrEmpty(s.Logo) ? null : Convert.FromBase64String(s.Logo)); });
        CreateMap<OfficeDto, Office>()
            .ForMember(d => d.Logo, o => { o.AllowNull(); o.MapFrom(s => string.IsNullOrEmpty(s.Logo) ? null : Convert.FromBase64String(s.Logo)); });

        // One CenterServiceDetail entity feeds several reception and export responses, each filled
        // purely by matching member names.
        CreateMap<CenterServiceDetail, GetCenterServicesResponse>();
        CreateMap<CenterServiceDetail, VelraNo.Application.DTOs.Responses.DoctorCenterService.GetDoctorCenterServiceResponseForReception>();
        CreateMap<CenterServiceDetail, VelraNo.Application.DTOs.Responses.Assitant.GetAssistantCenterServiceForReceptionResponse>();
        CreateMap<CenterServiceDetailTeeth, VelraNo.Application.DTOs.Requests.CenterService.CenterServiceDetailTeethDto>();
        CreateMap<CenterServiceDetail, GetCenterServiceExportToExcelResponse>();

        CreateMap<VelraNo.Domain.Entities.CenterService.CenterTariffService, CenterTariffServiceResponse>();
        // The Excel row is built from the already mapped tariff response, not from the entity, so
        // the export holds only what that response carries.
        CreateMap<CenterTariffServiceResponse, CenterTariffServiceResponseExportToExcel>();


        CreateMap<Drugs, GetDrugsResponse>();
        CreateMap<ReasonForReference, ReasonForReferenceForResponse>();
        CreateMap<PrescribedDrugDto, PrescribedDrug>();
        CreateMap<PrescribedDrug, PrescribeDrugForResponse>();
        CreateMap<PrescribedLaboratoryItemDto, PrescribedLaboratory>();
        CreateMap<VelraNo.Domain.Entities.SupplementaryInsurances.SupplementaryInsuranceContractService, SupplementaryInsuranceContractServiceDto>();
    }
}
