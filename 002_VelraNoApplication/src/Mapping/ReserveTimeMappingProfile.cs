using AutoMapper;
using VelraNo.Application.DTOs.Requests.CenterServiceShift;
using VelraNo.Application.DTOs.Requests.ReserveTimeNote;
using VelraNo.Application.DTOs.Responses.ReserveTimeNote;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Application.DTOs.Responses.ReserveTimes;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the reserve time, service shift and treatment period services; members are
/// matched by name unless a ForMember says otherwise.
/// </summary>
public class ReserveTimeMappingProfile : Profile
{
    public ReserveTimeMappingProfile()
    {
        CreateMap<CenterServiceShift, CreateCenterServiceShiftDto>();
        CreateMap<CenterServiceShiftRange, CenterServiceShiftRangeDto>();

        CreateMap<Doctor, OnlineReserveTimeDoctorListWithPaginationResponse>();

        CreateMap<AddTreatmentPeriodDto, TreatmentPeriod>();
        CreateMap<UpdateTreatmentPeriodDto, TreatmentPeriod>();
        CreateMap<TreatmentPeriodTimesDto, DoctorReserveTime>();
        CreateMap<TreatmentPeriodTimeServiceDto, TreatmentPeriodTimeService>();
        CreateMap<TreatmentServiceBodyOrganDto, TreatmentServiceBodyOrgan>();
        CreateMap<TreatmentPeriodTempTimeDto, TreatmentPeriodTempTime>()
            .ForMember(d => d.TreatmentPeriodTempServices, o => o.MapFrom(s => s.TreatmentTempServices));
        CreateMap<TreatmentTempServiceDto, TreatmentPeriodTempService>();
        CreateMap<TreatmentServiceBodyOrganDto, TreatmentTempServiceBodyOrgan>();

        CreateMap<CreateReserveTimeNoteDto, ReserveTimeNote>();
        CreateMap<UpdateReserveTimeNoteDto, ReserveTimeNote>();
        CreateMap<ReserveTimeNote, GetReserveTimeNoteResponse>()
            .ForMember(d => d.CreatorFullName, o => o.MapFrom(s => s.Creator.FirstName + " " + s.Creator.LastName));
    }
}
