/*
 * Declares by-name AutoMapper maps from single entities to their response DTOs. These cover card
 * devices, warehouse transfers, history logs, payment types, CalenderEvent and its groups, roles,
 * assistant shifts, patient, reception and reception-service groups, material packs, coupon
 * settings, material unit types and banks. Every type is written with a global:: qualified name,
 * which resolves from the root namespace, so no same-named type nearer in scope can take its
 * place.
 */
using AutoMapper;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the responses that in-build services read from one entity and no other profile
/// held; members are matched by name, but for a calender event's group colours and submitter's
/// name.
/// </summary>
public class ResponseMappingProfile : Profile
{
    public ResponseMappingProfile()
    {
        CreateMap<global::VelraNo.Domain.Entities.PosDevice, global::VelraNo.Application.DTOs.Responses.GetPosDeviceResponse>();
        CreateMap<global::VelraNo.Domain.Entities.WarehouseTransfer, global::VelraNo.Application.DTOs.Responses.GetWarehouseTransferResponse>();
        CreateMap<global::VelraNo.Domain.Entities.History, global::VelraNo.Application.DTOs.Responses.GetLogResponse>();
        // One payment type feeds both a full response and a select-list response, each taking only
        // the members its own type declares.
        CreateMap<global::VelraNo.Domain.Entities.PaymentType, global::VelraNo.Application.DTOs.Responses.PaymentType.GetPaymentTypeResponse>();
        CreateMap<global::VelraNo.Domain.Entities.PaymentType, global::VelraNo.Application.DTOs.Responses.PaymentType.GetPaymentTypeSelectListResponse>();
        // The event's colours are copied from its CalenderEventGroup, so every event of one group
        // shows the same colours. SubmitterFullName is the submitter's first name, a space and
        // last name.
        CreateMap<global::VelraNo.Domain.Entities.CalenderEvent, global::VelraNo.Application.DTOs.Responses.Calender.GetCalenderEventResponse>()
            .ForMember(d => d.BackgroundColor, o => o.MapFrom(s => s.CalenderEventGroup.BackgroundColor)).ForMember(d => d.BorderColor, o => o.MapFrom(s => s.CalenderEventGroup.BorderColor))
            .ForMember(d => d.TextColor, o => o.MapFrom(s => s.CalenderEventGroup.TextColor))
            .ForMember(d => d.SubmitterFullName, o => o.MapFrom(s => s.Submitter.FirstName + " " + s.Submitter.LastName));
        CreateMap<global::VelraNo.Domain.Entities.CalenderEventGroup, global::VelraNo.Application.DTOs.Responses.Calender.GetClaenerEventGroupResponse>();
        CreateMap<global::VelraNo.Domain.Entities.Role, global::VelraNo.Application.DTOs.Responses.Roles.RoleResponse>();
        CreateMap<global::VelraNo.Domain.Entities.CenterAssistantShift, global::VelraNo.Application.DTOs.Responses.CenterAssistantShift.GetCenterAssistantShiftResponse>();
        // Patient groups, reception service groups and reception groups each map to both a full
        // response and a select-list response, all filled by name.
        CreateMap<global::VelraNo.Domain.Entities.PatientGroup, global::VelraNo.Application.DTOs.Requests.PatientGroup.GetPatientGroupResponse>();
        CreateMap<global::VelraNo.Domain.Entities.PatientGroup, global::VelraNo.Application.DTOs.Requests.PatientGroup.GetPatientGroupSelectListResponse>();
        CreateMap<global::VelraNo.Domain.Entities.MaterialPack, global::VelraNo.Application.DTOs.Requests.MaterialPacks.GetMaterialPackSelectListResponse>();
        CreateMap<global::VelraNo.Domain.Entities.ReceptionServiceGroup, global::VelraNo.Application.DTOs.Requests.ReceptionServiceGroup.GetReceptionServiceGroupDto>();
        CreateMap<global::VelraNo.Domain.Entities.ReceptionServiceGroup, global::VelraNo.Application.DTOs.Requests.ReceptionServiceGroup.GetReceptionServiceGroupSelectListDto>();
        CreateMap<global::VelraNo.Domain.Entities.ReceptionGroup, global::VelraNo.Application.DTOs.Requests.ReceptionGroup.GetReceptionGroupDto>();
        CreateMap<global::VelraNo.Domain.Entities.ReceptionGroup, global::VelraNo.Application.DTOs.Requests.ReceptionGroup.GetReceptionGroupSelectListDto>();
        CreateMap<global::VelraNo.Domain.Entities.CustomerClub.CouponSetting, global::VelraNo.Application.DTOs.Requests.CouponSettings.GetCouponSettingResponse>();
        CreateMap<global::VelraNo.Domain.Entities.MaterialUnitType, global::VelraNo.Application.DTOs.Requests.MaterialUnitType.GetMaterialUnitTypeSelectListResponse>();
        // A Bank maps by name onto the reception-facing bank response.
        CreateMap<global::VelraNo.Domain.Entities.Bank, global::VelraNo.Application.DTOs.Responses.Bank.ReceptionBankForResponse>();
    }
}
