/*
 * Declares AutoMapper maps for patients and their related records. Create and edit requests map
 * into Patient, and patient rows map into single, list and Excel responses. Diseases, interests,
 * patient groups, bank transactions and receptions map into the patient-record responses. Identity
 * fields are read through navigation chains such as Patient.User, Insurance and Diseases.Parent,
 * not from Patient's own members.
 */
using AutoMapper;
using VelraNo.Application.DTOs.Requests.Interests;
using VelraNo.Application.DTOs.Responses.Disease;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.PatientGroup;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Responses.Interests;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the patient service; members are matched by name unless a ForMember says
/// otherwise. The person's own fields come from the patient's User.
/// </summary>
public class PatientMappingProfile : Profile
{
    public PatientMappingProfile()
    {
        // Create and edit requests copy by name onto Patient; destination members that the request
        // lacks are left as they were on the target object.
        CreateMap<PatientForCreateDto, Patient>();
        CreateMap<PatientForEditDto, Patient>();
        // Name, national code, mobile, birth date and gender are held on the linked User, not on
        // Patient, so each is pulled through s.User. InsuranceName is the insurance's Name.
        CreateMap<Patient, SinglePatientResponse>()
            .ForMember(d => d.NationalCode, o => o.MapFrom(s => s.User.NationalCode))
            .ForMember(d => d.FirstName, o => o.MapFrom(s => s.User.FirstName))
            .ForMember(d => d.LastName, o => o.MapFrom(s => s.User.LastName))
            .ForMember(d => d.FatherName, o => o.MapFrom(s => s.User.FatherName))
            .ForMember(d => d.Mobile, o => o.MapFrom(s => s.User.Mobile))
            .ForMember(d => d.BirthDate, o => o.MapFrom(s => s.User.BirthDate))
            .ForMember(d => d.Gender, o => o.MapFrom(s => s.User.Gender))
            .ForMember(d => d.InsuranceName, o => o.MapFrom(s => s.Insurance.Name));

        // Vital signs map by name onto the nested VitalSignDto of the visit summary response.
        CreateMap<VitalSign, GetVisitSummaryResponse.VitalSignDto>();

        // PatientDbSelect wraps a Patient, so Id is the wrapped patient's Id and the person fields
        // come through Patient.User. CustomId and ArchiveCode are ignored and stay at their
        // defaults after the map.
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

        // A patient's bank transaction in the financial history: a deposit is paid in cash, a
        // withdrawal is a return; a transaction has no department.
        CreateMap<BankTransaction, GetPatientFinancialHistoryResponse>()
            .ForMember(d => d.BankTitle, o => o.MapFrom(s => s.Bank.Name))
            .ForMember(d => d.ServiceTitle, o => o.MapFrom(s => s.Type.GetDisplayName()))
            .ForMember(d => d.Type, o => o.MapFrom(s => s.Type == BankTransactionType.Deposit ? "Cash" : "Return"))
            .ForMember(d => d.VoucherType, o => o.MapFrom(s => s.Type == BankTransactionType.Deposit ? "Cash" : "Return"))
            .ForMember(d => d.VoucherTime, o => o.MapFrom(s => s.TransactionDate))
            .ForMember(d => d.Pay, o => o.MapFrom(s => s.Amount.ToString()))
            .ForMember(d => d.PaidPrice, o => o.MapFrom(s => s.Amount));

        // The export row follows the list map but adds father name, birth date, insurance name and
        // home address, again read from the wrapped patient and its user.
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

        // The patient groups take the center from the service after the map.
        CreateMap<CreatePatientGroupDto, PatientGroup>();
        CreateMap<UpdatePatientGroupDto, PatientGroup>();

        // DiseaseName comes from the linked disease and ParentName from that disease's parent
        // entry.
        CreateMap<PatientDisease, PatientDiseaseForResponse>()
            .ForMember(d => d.DiseaseName, o => o.MapFrom(s => s.Diseases.Name))
            .ForMember(d => d.ParentName, o => o.MapFrom(s => s.Diseases.Parent.Name));

        CreateMap<AddPatientInterestDto, PatientInterests>();
        // InterestName is the linked interest's Title; every other member matches by name.
        CreateMap<PatientInterests, GetPatientInterestResponse>()
            .ForMember(d => d.InterestName, o => o.MapFrom(s => s.Interests.Title));

        // A reception of the patient's record: the receptionist is the reception's creator.
        CreateMap<Reception, ReceptionForPatientRecordResponse>()
            .ForMember(d => d.InsuranceName, o => o.MapFrom(s => s.Insurance.Name))
            .ForMember(d => d.ReceptionistName, o => o.MapFrom(s => s.Creator.FirstName + " " + s.Creator.LastName))
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Doctor.User.FirstName + " " + s.Doctor.User.LastName));
    }
}
