/*
 * Service detail contract: the paged and unpaged listings share GetServiceDetailParams, add
 * returns the entity, delete takes a DeleteCenterObject, and result types come as select-list
 * items.
 */
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Application.DTOs.Responses.ServiceDetail;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IServiceDetailService
{
    Task<PagedList<ServiceDetailsListResponse>> GetServicesAsync(
        GetServiceDetailParams getaGetServiceDetailParams
    );
    Task<ServiceDetail> AddServiceDetailAsync(AddServiceDetailDto addServiceDetailDto);
    Task UpdateServiceDetailAsync(EditServiceDetailDto request);
    Task DeleteServiceDetailAsync(DeleteCenterObject dto);
    List<SelectListItemDto> GetResultTypes();

    /// <summary>
    /// Takes the same params as the paged listing but returns a plain List.
    /// </summary>
    Task<List<ServiceDetailsListResponse>> GetServicesWithoutPaginationAsync(GetServiceDetailParams request);

    /// <summary>
    /// The ids of the services ordered in visits as laboratories, imagings, ultrasounds,
    /// endoscopies, angiographies and actions, each id once.
    /// </summary>
    Task<List<int>> GetLaboratoryServices();
    /// <summary>
    /// Same shape as GetLaboratoryServices, a list of int ids, here for imagings. The next four
    /// cover ultrasounds, endoscopies, angiographies and actions.
    /// </summary>
    Task<List<int>> GetImagingServices();
    Task<List<int>> GetUltrasoundServices();
    Task<List<int>> GetEndoscopyServices();
    Task<List<int>> GetAngiographyServices();
    Task<List<int>> GetActionServices();
}
