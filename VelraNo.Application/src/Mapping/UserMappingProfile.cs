using AutoMapper;
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.DTOs.Requests.DoctorBank;
using VelraNo.Application.DTOs.Requests.DoctorSetting;
using VelraNo.Application.DTOs.Requests.ExternalDoctor;
using VelraNo.Application.DTOs.Responses.ExternalDoctor;
using VelraNo.Application.DTOs.Requests.RoleGroups;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Clinic;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.DTOs.Responses.DoctorSetting;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Application.DTOs.Responses.AssistantDepartment;
using VelraNo.Application.DTOs.Responses.SecretaryDepartment;
using VelraNo.Application.DTOs.Responses.Secretary;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the user, account, doctor and secretary services; members are matched by name
/// unless a ForMember says otherwise. The picture, password and fingerprints of a user are set by
/// hand after mapping, so the maps leave them alone.
/// </summary>
public class UserMappingProfile : Profile
{
    public UserMappingProfile()
    {
        CreateMap<UserForCreateDto, User>()
            .ForMember(d => d.Picture, o => o.Ignore())
            .ForMember(d => d.Password, o => o.Ignore());
        CreateMap<UserForEditDto, User>()
            .ForMember(d => d.Picture, o => o.Ignore())
            .ForMember(d => d.Password, o => o.Ignore());
        // A staff member's list row: the user's fields, with an assistant's settings of the center
        // where its details are loaded, and the link's own id, deleted mark and list fields where
        // the list reads a link or a query row.
        CreateMap<User, SecretaryListResponse>()
            .ForMember(d => d.WithoutLogin, o => o.MapFrom(s => s.AssistantDetails.Select(a => a.WithoutLogin).FirstOrDefault()))
            .ForMember(d => d.ServiceDeliveryDurationInMinutes, o => o.MapFrom(s => s.AssistantDetails.Select(a => a.ServiceDeliveryDurationInMinutes ?? 0).FirstOrDefault()));
        CreateMap<AssistantDbSelect, SecretaryListResponse>().IncludeMembers(s => s.User);
        CreateMap<SecretaryDbSelect, SecretaryListResponse>().IncludeMembers(s => s.User);
        CreateMap<DoctorAssistant, SecretaryListResponse>().IncludeMembers(s => s.Assistant);
        CreateMap<EmployeeCenter, SecretaryListResponse>().IncludeMembers(s => s.Employee);

        // One item per distinct user type, each with an empty center list that the login fills.
        CreateMap<User, UserInfoForLoginResponse>()
            .ForMember(d => d.UserTypes, o => o.MapFrom(s => s.UserTypes.Select(t => t.UserTypeId).Distinct()
                .Select(t => new UserTypeForLoginResponse { Id = t, Name = t.GetDisplayName() }).ToList()));

        // A role group's roles are replaced by the request's on update.
        CreateMap<RoleGroupRoleRequest, RoleGroupRole>();
        CreateMap<CreateRoleGroupRequest, RoleGroup>();
        CreateMap<UpdateRoleGroupRequest, RoleGroup>();
        CreateMap<RoleGroup, GetRoleGroupsResponse>();
        CreateMap<RoleGroup, GetRoleGroupSelectListResponse>();

        CreateMap<Clinic, CenterResponse>()
            .ForMember(d => d.IsClinic, o => o.MapFrom(s => true));
        CreateMap<Office, CenterResponse>()
            .ForMember(d => d.Name, o => o.MapFrom(s => s.Title))
            .ForMember(d => d.IsClinic, o => o.MapFrom(s => false));

        CreateMap<Doctor, DoctorDto>();
        CreateMap<Doctor, SingleDoctorResponse>();
        // The signature arrives as Base64 and the service sets it itself.
        CreateMap<DoctorForCreateDto, Doctor>()
            .ForMember(d => d.Signature, o => o.Ignore());
        CreateMap<DoctorForEditDto, Doctor>()
            .IncludeBase<DoctorForCreateDto, Doctor>()
            .ForMember(d => d.Id, o => o.Ignore());
        CreateMap<DoctorDbSelect, DoctorListResponse>()
            .ForMember(d => d.Id, o => o.MapFrom(s => s.Doctor.Id))
            .ForMember(d => d.CustomId, o => o.MapFrom(s => s.CustomDoctorId == null ? (int?)null : s.CustomDoctorId.CustomId))
            .ForMember(d => d.FullName, o => o.MapFrom(s => s.Doctor.User.FirstName + " " + s.Doctor.User.LastName))
            .ForMember(d => d.ExpertiseId, o => o.MapFrom(s => s.Doctor.ExpertiseId));
        // A staff member's department links; the department's name is its title.
        CreateMap<AssistantDepartment, GetAssistantDepartmentDto>()
            .ForMember(d => d.DepartmentName, o => o.MapFrom(s => s.Department.Title));
        CreateMap<SecretaryDepartment, GetSecretaryDepartmentDto>()
            .ForMember(d => d.DepartmentName, o => o.MapFrom(s => s.Department.Title));
        CreateMap<DoctorVitalSignSetting, DoctorVitalSignSettingForResponse>().ReverseMap();
        CreateMap<UpdateDoctorSettingDto, DoctorSetting>();
        CreateMap<DoctorSetting, DoctorSettingForResponse>();

        CreateMap<CreateDoctorBankDto, Bank>();
        CreateMap<UpdateDoctorBankDto, Bank>();
        CreateMap<Bank, GetDoctorBanksDto>();
        CreateMap<Bank, VelraNo.Application.DTOs.Requests.AssistantBank.GetAssistantBanksDto>();
        CreateMap<VelraNo.Application.DTOs.Requests.AssistantBank.UpdateAssistantBankDto, VelraNo.Application.DTOs.Requests.AssistantBank.CreateAssistantBankDto>();

        // The signature travels as Base64 text; none gives no image.
        CreateMap<CreateExternalDoctorDto, ExternalDoctor>()
            .ForMember(d => d.Signature, o => { o.AllowNull(); o.MapFrom(s => s.Signature.GetBytesFromBase64()); });
        CreateMap<UpdateExternalDoctorDto, ExternalDoctor>()
            .ForMember(d => d.Signature, o => { o.AllowNull(); o.MapFrom(s => s.Signature.GetBytesFromBase64()); });
        CreateMap<ExternalDoctor, GetExternalDoctorByIdResponse>()
            .ForMember(d => d.Signature, o => o.MapFrom(s => s.Signature == null ? null : Convert.ToBase64String(s.Signature)));
        CreateMap<ExternalDoctor, GetExternalDoctorListResponse>();

        // The patient's reminders and their trackings; the list shows the patient's name.
        CreateMap<VelraNo.Application.DTOs.Requests.PatientReminder.AddPatientReminderDto, PatientReminder>();
        CreateMap<VelraNo.Application.DTOs.Requests.PatientReminder.EditPatientReminderDto, PatientReminder>();
        CreateMap<PatientReminder, VelraNo.Application.DTOs.Responses.PatientReminder.GetPatientReminderResponse>()
            .ForMember(d => d.PatientFirstName, o => o.MapFrom(s => s.Patient.User.FirstName))
            .ForMember(d => d.PatientLastName, o => o.MapFrom(s => s.Patient.User.LastName));
        CreateMap<VelraNo.Application.DTOs.Requests.PatientReminderTracking.AddPatientReminderTrackingDto, PatientReminderTracking>();
        CreateMap<VelraNo.Application.DTOs.Requests.PatientReminderTracking.EditPatientReminderTrackingDto, PatientReminderTracking>();
        CreateMap<PatientReminderTracking, VelraNo.Application.DTOs.Responses.PatientReminderTracking.GetPatientReminderTrackingResponse>();
        CreateMap<DoctorsSecretary, SecretaryListResponse>().IncludeMembers(s => s.Secretary);
        CreateMap<VelraNo.Application.DTOs.Requests.Disease.AddPatientDiseaseDto, PatientDisease>()
            .ForMember(d => d.DiseaseId, o => o.MapFrom(s => s.DiseasesId));
        CreateMap<SharedFolder, VelraNo.Application.DTOs.Responses.Assitant.GetAssistantSharedFolderResponse>();

        // A doctor's tests and the values a doctor records for a patient, read with the doctor's
        // and the patient's full names and each test's title.
        CreateMap<DoctorMedicalTest, VelraNo.Application.DTOs.Requests.DoctorMedicalTests.GetDoctorMedicalTestResponse>()
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Doctor.User.FirstName + " " + s.Doctor.User.LastName));
        CreateMap<VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients.AddDoctorMedicalTestPatientRequestDto, DoctorMedicalTestPatient>();
        CreateMap<VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients.AddDoctorMedicalTestPatientItemRequestDto, DoctorMedicalTestPatientItem>();
        CreateMap<DoctorMedicalTestPatient, VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients.GetDoctorMedicalTestPatientResponsDto>()
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Doctor.User.FirstName + " " + s.Doctor.User.LastName))
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Patient.User.FirstName + " " + s.Patient.User.LastName));
        CreateMap<DoctorMedicalTestPatientItem, VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients.GetMedicalTestPatientItemRequestDto>();
    }
}
