using AutoMapper;
using VelraNo.Application.DTOs.Requests.ReportServiceGroup;
using VelraNo.Application.DTOs.Responses.ReportServiceGroup;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the report services; members are matched by name unless a ForMember says otherwise.
/// </summary>
public class ReportMappingProfile : Profile
{
    public ReportMappingProfile()
    {
        CreateMap<AddReportServiceGroupRequestDto, ReportServiceGroup>();
        CreateMap<UpdateReportServiceGroupRequestDto, ReportServiceGroup>();
        CreateMap<ReportServiceGroupServiceDto, ReportServiceGroupService>();
        CreateMap<ReportServiceGroup, GetReportServiceGroupResponseDto>();
        // The custom name is the first of the service's custom ids that are loaded, which the
        // query limits to the current center.
        CreateMap<ReportServiceGroupService, GetReportServiceGroupServiceResponseDto>()
            .ForMember(d => d.ServiceDetailName, o => o.MapFrom(s => s.ServiceDetail.GetName()))
            .ForMember(d => d.ServiceDetailCustomName, o => o.MapFrom(s => s.ServiceDetail.ServiceDetailCustomIds.Select(c => c.CustomName).FirstOrDefault()));
    }
}
