using AutoMapper;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the patient service; members are matched by name unless a ForMember says
/// otherwise. The person's own fields come from the patient's User.
/// </summary>
public class PatientMappingProfile : Profile
{
    public PatientMappingProfile()
    {
        CreateMap<PatientForCreateDto, Patient>();
        CreateMap<PatientForEditDto, Patient>();
        CreateMap<Patient, SinglePatientResponse>()
            .ForMember(d => d.NationalCode, o => o.MapFrom(s => s.User.NationalCode));

        CreateMap<VitalSign, GetVisitSummaryResponse.VitalSignDto>();

        CreateMap<PatientDbSelect, PatientListResponse>()
            .ForMember(d => d.Id, o => o.MapFrom(s => s.Patient.Id))
            .ForMember(d => d.CustomId, o => o.Ignore())
            .ForMember(d => d.ArchiveCode, o => o.Ignore())
            .ForMember(d => d.FirstName, o => o.MapFrom(s => s.Patient.User.FirstName))
            .ForMember(d => d.LastName, o => o.MapFrom(s => s.Patient.User.LastName))
            .ForMember(d => d.NationalCode, o => o.MapFrom(s => s.Patient.User.NationalCode))
            .ForMember(d => d.Mobile, o => o.MapFrom(s => s.Patient.User.Mobile))
            .ForMember(d => d.SmsPhone, o => o.MapFrom(s => s.Patient.SmsPhone))
            .ForMember(d => d.InsuranceId, o => o.MapFrom(s => s.Patient.InsuranceId));

        CreateMap<PatientDbSelect, PatientExportToExcelResponse>()
            .ForMember(d => d.FirstName, o => o.MapFrom(s => s.Patient.User.FirstName))
            .ForMember(d => d.LastName, o => o.MapFrom(s => s.Patient.User.LastName))
            .ForMember(d => d.NationalCode, o => o.MapFrom(s => s.Patient.User.NationalCode))
            .ForMember(d => d.FatherName, o => o.MapFrom(s => s.Patient.User.FatherName))
            .ForMember(d => d.Mobile, o => o.MapFrom(s => s.Patient.User.Mobile))
            .ForMember(d => d.SmsPhone, o => o.MapFrom(s => s.Patient.SmsPhone))
            .ForMember(d => d.BirthDate, o => o.MapFrom(s => s.Patient.User.BirthDate))
            .ForMember(d => d.InsuranceName, o => o.MapFrom(s => s.Patient.Insurance.Name))
            .ForMember(d => d.HomeAddress, o => o.MapFrom(s => s.Patient.HomeAddress));
    }
}
