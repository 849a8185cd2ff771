/*
 * Maps IxlaLix-facing request DTOs onto the internal reserve-time parameter types. It also maps
 * vital signs, gallery items and doctor reservations onto the response shapes returned to IxlaLix.
 */
using AutoMapper;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of IxlaLixService; members are matched by name unless a ForMember says otherwise.
/// </summary>
public class IxlaLixMappingProfile : Profile
{
    public IxlaLixMappingProfile()
    {
        // The IxlaLix free-times and reserve requests copy by name onto the internal parameter
        // types, so both sides must keep matching member names.
        CreateMap<IxlaLixGetCenterFreeTimesParams, GetCenterFreeTimesParams>();
        CreateMap<IxlaLixReserveTimeDto, ReserveTimeDto>();
        CreateMap<VitalSign, IxlaLixGetReceptionDetailResponse.VitalSignDto>();
        // The file store knows a gallery item by its image id.
        CreateMap<Gallery, GetPatientMedicalFileResponse>()
            .ForMember(d => d.Id, o => o.MapFrom(s => s.ImageId))
            .ForMember(d => d.File, o => o.Ignore());
        // The appointment response flattens the doctor's and patient's users: each full name is
        // first name, a space, then last name. IsPaid reflects only PaidByIxlaLix.
        CreateMap<DoctorReserveTime, IxlaLixGetCenterAppointmentResponse>()
            .ForMember(d => d.AppointmentId, o => o.MapFrom(s => s.Id))
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Doctor.User.FirstName + " " + s.Doctor.User.LastName))
            .ForMember(d => d.DoctorNationalCode, o => o.MapFrom(s => s.Doctor.User.NationalCode))
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Patient.User.FirstName + " " + s.Patient.User.LastName))
            .ForMember(d => d.PatientNationalCode, o => o.MapFrom(s => s.Patient.User.NationalCode))
            .ForMember(d => d.IsPaid, o => o.MapFrom(s => s.PaidByIxlaLix));
    }
}
