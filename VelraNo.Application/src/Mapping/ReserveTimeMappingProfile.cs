/*
 * Registers the AutoMapper maps for doctor, service, device, assistant and secretary shifts,
 * treatment periods and their draft times, reserve time notes and calendar events. Request DTOs
 * map into new or loaded entities, and entities map into response DTOs. Nested collections map
 * through the element maps registered beside them, so a shift's ranges and each range's people or
 * services map in one call. The entity-to-same-entity maps copy a shift: the ignored ids, unique
 * ids and navigations keep the copy from reusing the old rows.
 */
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
    /// <summary>
    /// The only member. AutoMapper resolves nested member maps only once its whole configuration is
    /// built, so the order of these CreateMap calls does not matter.
    /// </summary>
    public ReserveTimeMappingProfile()
    {
        // ReverseMap adds the DTO-to-entity direction, so one request type both creates a shift
        // and is read back from it, with members matched by name both ways.
        CreateMap<CenterServiceShift, CreateCenterServiceShiftDto>().ReverseMap();
        CreateMap<CenterServiceShiftRange, CenterServiceShiftRangeDto>().ReverseMap();

        // Doctor shifts (CenterDoctorShiftService): a request's ranges and doctors become new rows;
        // a shift is read with its ranges and their doctors by full name, a doctor's ranges by day
        // and hours.
        CreateMap<VelraNo.Application.DTOs.Requests.CenterDoctorShift.AddCenterDoctorShiftDto, CenterDoctorShift>();
        // Element maps for the shift request's nested range and person collections; without them
        // AutoMapper has no map for those elements when it fills the shift's collections.
        CreateMap<VelraNo.Application.DTOs.Requests.CenterDoctorShift.CenterDoctorShiftRangeDto, CenterDoctorShiftRange>();
        CreateMap<VelraNo.Application.DTOs.Requests.CenterDoctorShift.CenterDoctorShiftRangePeronDto, CenterDoctorShiftRangePeron>();
        CreateMap<CenterDoctorShift, VelraNo.Application.DTOs.Responses.CenterDoctorShift.GetCenterDoctorShiftResponse>();
        CreateMap<CenterDoctorShiftRange, VelraNo.Application.DTOs.Responses.CenterDoctorShift.GetCenterDoctorShiftRangeResponse>();
        // A null FirstName or LastName concatenates as an empty string, so a doctor with only a
        // last name "X" shows as " X", with a leading space.
        CreateMap<CenterDoctorShiftRangePeron, VelraNo.Application.DTOs.Responses.CenterDoctorShift.GetCenterDoctorShiftRangePersonResponse>()
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Doctor.User.FirstName + " " + s.Doctor.User.LastName));
        // The same range entity also maps to the doctor's own shift view; the assistant range at
        // 184 feeds that same response type.
        CreateMap<CenterDoctorShiftRange, VelraNo.Application.DTOs.Responses.Doctor.GetDoctorShiftResponse>();

        // Service shifts (CenterServiceShiftService): a range's services both ways; a shift is read
        // with its ranges and their services by the service's title and the device's name.
        CreateMap<CenterServiceShiftRangeService, CenterServiceShiftRangeServiceDto>().ReverseMap();
        // Reading a shift walks three levels: shift to ranges (131) to range services (132), each
        // level using the next map.
        CreateMap<CenterServiceShift, VelraNo.Application.DTOs.Responses.CenterServiceShift.CenterServiceShiftResponse>();
        CreateMap<CenterServiceShiftRange, VelraNo.Application.DTOs.Responses.CenterServiceShift.CenterServiceShiftRangeResponse>();
        CreateMap<CenterServiceShiftRangeService, VelraNo.Application.DTOs.Responses.CenterServiceShift.CenterServiceShiftRangeServiceResponse>();

        CreateMap<Doctor, OnlineReserveTimeDoctorListWithPaginationResponse>();

        // The request's nested times, services and body organs fill through the element maps at
        // 138 to 144.
        CreateMap<AddTreatmentPeriodDto, TreatmentPeriod>();
        // An update mapped onto a loaded period keeps its existing TreatmentPeriodTimes as they
        // are, rather than replacing them with whatever the request carries.
        CreateMap<UpdateTreatmentPeriodDto, TreatmentPeriod>().ForMember(d => d.TreatmentPeriodTimes, o => o.Ignore());
        CreateMap<TreatmentPeriodTimesDto, DoctorReserveTime>();
        CreateMap<TreatmentPeriodTimeServiceDto, TreatmentPeriodTimeService>();
        CreateMap<TreatmentServiceBodyOrganDto, TreatmentServiceBodyOrgan>();
        // The DTO's TreatmentTempServices and the entity's TreatmentPeriodTempServices differ in
        // name, so name matching alone would leave the draft services empty.
        CreateMap<TreatmentPeriodTempTimeDto, TreatmentPeriodTempTime>()
            .ForMember(d => d.TreatmentPeriodTempServices, o => o.MapFrom(s => s.TreatmentTempServices));
        CreateMap<TreatmentTempServiceDto, TreatmentPeriodTempService>();
        // One body organ DTO feeds both kinds of organ row: the period service's (140) and the
        // draft service's here.
        CreateMap<TreatmentServiceBodyOrganDto, TreatmentTempServiceBodyOrgan>();

        CreateMap<CreateReserveTimeNoteDto, ReserveTimeNote>();
        CreateMap<UpdateReserveTimeNoteDto, ReserveTimeNote>();
        // The note's creator is a user read directly, so the name comes from Creator without a
        // nested User.
        CreateMap<ReserveTimeNote, GetReserveTimeNoteResponse>()
            .ForMember(d => d.CreatorFullName, o => o.MapFrom(s => s.Creator.FirstName + " " + s.Creator.LastName));

        // A period is read with its times and draft times: people by full name, services by their
        // service's title, body organs (BodyOrganName flattens) of both kinds of service.
        CreateMap<TreatmentPeriod, VelraNo.Application.DTOs.Responses.TreatmentPeriod.GetTreatmentPeriodResponse>();
        // A doctor's name comes from Doctor.User, while an assistant's comes straight from
        // Assistant. Services pass through the map at 162.
        CreateMap<DoctorReserveTime, VelraNo.Application.DTOs.Responses.TreatmentPeriod.GetTreatmentPeriodResponse.TimeDto>()
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Doctor.User.FirstName + " " + s.Doctor.User.LastName))
            .ForMember(d => d.AssistantFullName, o => o.MapFrom(s => s.Assistant.FirstName + " " + s.Assistant.LastName))
            .ForMember(d => d.Services, o => o.MapFrom(s => s.TreatmentPeriodTimeServices));
        // Draft times have the same shape as real times; their services pass through the map at
        // 165.
        CreateMap<TreatmentPeriodTempTime, VelraNo.Application.DTOs.Responses.TreatmentPeriod.GetTreatmentPeriodResponse.TempTimeDto>()
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Doctor.User.FirstName + " " + s.Doctor.User.LastName))
            .ForMember(d => d.AssistantFullName, o => o.MapFrom(s => s.Assistant.FirstName + " " + s.Assistant.LastName))
            .ForMember(d => d.Services, o => o.MapFrom(s => s.TreatmentPeriodTempServices));
        CreateMap<TreatmentPeriodTimeService, VelraNo.Application.DTOs.Responses.TreatmentPeriod.GetTreatmentPeriodResponse.ServiceDto>()
            .ForMember(d => d.ServiceTitle, o => o.MapFrom(s => s.CenterServiceDetail.ServiceDetail.Title))
            .ForMember(d => d.BodyOrgans, o => o.MapFrom(s => s.TreatmentServiceBodyOrgans));
        // ServiceCost is left unset for draft services, while the period service map at 162 has no
        // such Ignore.
        CreateMap<TreatmentPeriodTempService, VelraNo.Application.DTOs.Responses.TreatmentPeriod.GetTreatmentPeriodResponse.ServiceDto>()
            .ForMember(d => d.ServiceTitle, o => o.MapFrom(s => s.CenterServiceDetail.ServiceDetail.Title))
            .ForMember(d => d.ServiceCost, o => o.Ignore())
            .ForMember(d => d.BodyOrgans, o => o.MapFrom(s => s.TreatmentTempServiceBodyOrgans));
        CreateMap<TreatmentServiceBodyOrgan, VelraNo.Application.DTOs.Responses.TreatmentPeriod.GetTreatmentPeriodResponse.BodyOrganDto>();
        // Both organ row types flatten into the same BodyOrganDto, so a reader sees no difference
        // between period and draft organs.
        CreateMap<TreatmentTempServiceBodyOrgan, VelraNo.Application.DTOs.Responses.TreatmentPeriod.GetTreatmentPeriodResponse.BodyOrganDto>();

        // A month's shift is copied as a new shift: new ranges (a fresh UniqueId, no bookings) and
        // new person rows; the copier resets the shift and range ids.
        CreateMap<CenterAssistantShift, CenterAssistantShift>();
        CreateMap<CenterAssistantShiftRange, CenterAssistantShiftRange>()
            .ForMember(d => d.UniqueId, o => o.Ignore()).ForMember(d => d.CenterAssistantShift, o => o.Ignore()).ForMember(d => d.AssistantReserveTimes, o => o.Ignore());
        // With Id ignored, each copied person row carries a default Id and can be added as a new
        // row. Ignoring the range navigation keeps the copy from pointing at the old range.
        CreateMap<CenterAssistantShiftRangePerson, CenterAssistantShiftRangePerson>()
            .ForMember(d => d.Id, o => o.Ignore()).ForMember(d => d.CenterAssistantShiftRange, o => o.Ignore());
        CreateMap<CenterSecretaryShift, CenterSecretaryShift>();
        // Unlike the assistant range at 175, only the parent navigation is ignored here; Id and
        // the other members copy by name.
        CreateMap<CenterSecretaryShiftRange, CenterSecretaryShiftRange>().ForMember(d => d.CenterSecretaryShift, o => o.Ignore());
        CreateMap<CenterSecretaryShiftRangePerson, CenterSecretaryShiftRangePerson>()
            .ForMember(d => d.Id, o => o.Ignore()).ForMember(d => d.CenterSecretaryShiftRange, o => o.Ignore());

        CreateMap<CenterAssistantShiftRange, VelraNo.Application.DTOs.Responses.Doctor.GetDoctorShiftResponse>();

        // A session is moved by its new day and time; its services are the center services chosen
        // for it (the response's Id is the center service detail's).
        CreateMap<UpdateTreatmentPeriodTimesDto, DoctorReserveTime>();
        // The response's Id is the center service detail's, so it goes to CenterServiceDetailId.
        // The row's own Id is ignored so that a new row is created rather than one keyed by the
        // detail id.
        CreateMap<VelraNo.Application.DTOs.Responses.InsuranceContract.InsuranceContractServiceResponse, TreatmentPeriodTimeService>()
            .ForMember(d => d.Id, o => o.Ignore()).ForMember(d => d.CenterServiceDetailId, o => o.MapFrom(s => s.Id));

        CreateMap<VelraNo.Application.DTOs.Requests.Calender.AddCalenderEventDto, CalenderEvent>();
        CreateMap<VelraNo.Application.DTOs.Requests.Calender.EditCalenderEventDto, CalenderEvent>();

        // Devices and their shifts: a range's devices are named by their device; the center a
        // device is read back with is its clinic's or office's name.
        CreateMap<VelraNo.Application.DTOs.Requests.ServiceDevice.AddServiceDeviceDto, ServiceDevice>();
        CreateMap<VelraNo.Application.DTOs.Requests.ServiceDevice.UpdateServiceDeviceDto, ServiceDevice>();
        // DepartmentName is the device's Department.Title. The other members match by name.
        CreateMap<ServiceDevice, VelraNo.Application.DTOs.Responses.ServiceDevice.GetServiceDeviceResponse>()
            .ForMember(d => d.DepartmentName, o => o.MapFrom(s => s.Department.Title));
        // A device shift request fills its ranges and each range's devices through the maps at 202
        // and 203. The reads at 204 to 206 walk the same three levels back.
        CreateMap<VelraNo.Application.DTOs.Requests.ServiceDeviceShift.CreateServiceDeviceShiftDto, ServiceDeviceShift>();
        CreateMap<VelraNo.Application.DTOs.Requests.ServiceDeviceShift.ServiceDeviceShiftRangeDto, ServiceDeviceShiftRange>();
        CreateMap<VelraNo.Application.DTOs.Requests.ServiceDeviceShift.ServiceDeviceShiftRangeDeviceDto, ServiceDeviceShiftRangeDevice>();
        CreateMap<ServiceDeviceShift, VelraNo.Application.DTOs.Responses.ServiceDeviceShift.ServiceDeviceShiftResponse>();
        CreateMap<ServiceDeviceShiftRange, VelraNo.Application.DTOs.Responses.ServiceDeviceShift.ServiceDeviceShiftRangeResponse>();
        CreateMap<ServiceDeviceShiftRangeDevice, VelraNo.Application.DTOs.Responses.ServiceDeviceShift.ServiceDeviceShiftRangeDeviceResponse>();

        // Assistant and secretary shifts are saved with their ranges and the people of each range.
        CreateMap<VelraNo.Application.DTOs.Requests.CenterAssistantShift.AddCenterAssistantShiftDto, CenterAssistantShift>();
        // Element maps for the assistant shift request's ranges and their people, which the shift
        // map at 209 needs for its collections.
        CreateMap<VelraNo.Application.DTOs.Requests.CenterAssistantShift.CenterAssistantShiftRangeDto, CenterAssistantShiftRange>();
        CreateMap<VelraNo.Application.DTOs.Requests.CenterAssistantShift.CenterAssistantShiftRangePeronDto, CenterAssistantShiftRangePerson>();
        CreateMap<CenterAssistantShiftRange, VelraNo.Application.DTOs.Responses.CenterAssistantShift.GetCenterAssistantShiftRangeResponse>();
        // The Assistant here carries FirstName and LastName itself, with no nested User as a
        // doctor has.
        CreateMap<CenterAssistantShiftRangePerson, VelraNo.Application.DTOs.Responses.CenterAssistantShift.GetCenterAssistantShiftRangePersonResponse>()
            .ForMember(d => d.AssistantFullName, o => o.MapFrom(s => s.Assistant.FirstName + " " + s.Assistant.LastName));
        CreateMap<VelraNo.Application.DTOs.Requests.CenterSecretaryShift.AddCenterSecretaryShiftDto, CenterSecretaryShift>();
        // Add and update requests map onto the same secretary shift entity, so an update
        // overwrites every member matched by name.
        CreateMap<VelraNo.Application.DTOs.Requests.CenterSecretaryShift.UpdateSecretaryCenterShiftDto, CenterSecretaryShift>();
        CreateMap<VelraNo.Application.DTOs.Requests.CenterSecretaryShift.CenterSecretaryShiftRangeDto, CenterSecretaryShiftRange>();
        CreateMap<VelraNo.Application.DTOs.Requests.CenterSecretaryShift.CenterSecretaryShiftRangePeronDto, CenterSecretaryShiftRangePerson>();
        CreateMap<CenterSecretaryShift, VelraNo.Application.DTOs.Responses.CenterSecretaryShift.GetCenterSecretaryShiftResponse>();
        CreateMap<CenterSecretaryShiftRange, VelraNo.Application.DTOs.Responses.CenterSecretaryShift.GetCenterSecretaryShiftRangeResponse>();
        // The secretary's full name is built like the assistant's at 213; the other members match
        // by name.
        CreateMap<CenterSecretaryShiftRangePerson, VelraNo.Application.DTOs.Responses.CenterSecretaryShift.GetCenterSecretaryShiftRangePersonResponse>()
            .ForMember(d => d.SecretaryFullName, o => o.MapFrom(s => s.Secretary.FirstName + " " + s.Secretary.LastName));

        // A second response type for the online doctor list, also filled only by name matching, as
        // at 134.
        CreateMap<Doctor, OnlineReserveTimeDoctorListResponse>();
    }
}
