/*
 * Declares by-name AutoMapper maps for center notifications, insurer drug and paraclinic
 * repositories, messages and sent SMS records. Notification DTOs are chained: the general add and
 * edit DTOs map onto the center-notification request DTOs, and those map onto the
 * CenterNotification entity.
 */
using AutoMapper;
using VelraNo.Application.DTOs.Requests.CenterNotification;
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;
using VelraNo.Application.DTOs.Requests.Message;
using VelraNo.Application.DTOs.Requests.Notification;
using VelraNo.Application.DTOs.Responses.CenterNotification;
using VelraNo.Application.DTOs.Responses.Message;
using VelraNo.Application.DTOs.Responses.Sms;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the center notification, insurer repository, message and SMS services; members are
/// matched by name.
/// </summary>
public class ExternalServicesMappingProfile : Profile
{
    public ExternalServicesMappingProfile()
    {
        CreateMap<AddCenterNotificationRequestDto, CenterNotification>();
        CreateMap<UpdateCenterNotificationDto, CenterNotification>();
        CreateMap<CenterNotification, GetCenterNotificationResponseDto>();
        // Converts the general add and edit notification DTOs into the center-notification request
        // DTOs, which the maps above then turn into CenterNotification.
        CreateMap<AddNotificationDto, AddCenterNotificationRequestDto>();
        CreateMap<EditNotificationDto, UpdateCenterNotificationDto>();
        CreateMap<GetCenterNotificationResponseDto, GetNotificationListResponse>();
        CreateMap<CenterNotification, GetNotificationListResponse>();
        CreateMap<CenterNotification, GetSingleNotificationResponse>();

        // Id is ignored, so a repository row never takes its key from the DTO; the destination
        // keeps the Id it already had, or the default for a new entity.
        CreateMap<SalamatDrugRepoDto, SalamatDrugsRepository>().ForMember(x => x.Id, o => o.Ignore());
        CreateMap<TaminParaClinicRepoDto, TaminParaClinicRepository>().ForMember(x => x.Id, o => o.Ignore());
        CreateMap<SalamatParaClinicRepoDto, SalamatParaClinicRepository>().ForMember(x => x.Id, o => o.Ignore());

        CreateMap<AddMessageDto, Message>();
        CreateMap<Message, GetMessagesResponse>();
        CreateMap<Sms, GetSendsSmsResponse>();
    }
}
