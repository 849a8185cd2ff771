/*
 * Service detail labels. Create, update and delete each return the ServiceDetailLabel entity,
 * which differs from most services in this folder.
 */
using VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IServiceDetailLabelService
{
    Task<ServiceDetailLabel> CreateAsync(CreateServiceDetailLabelDto request);
    Task<ServiceDetailLabel> DeleteAsync(int id);

    /// <summary>
    /// Listing is paged: the params go in and a PagedList of responses comes out.
    /// </summary>
    Task<PagedList<GetServiceDetailLabelResponse>> GetAsync(
        GetServiceDetailLabelParams request);
    Task<GetServiceDetailLabelResponse> GetByIdAsync(int id);
    Task<IEnumerable<GetServiceDetailLabelSelectListResponse>>
        GetSelectListAsync();
    Task ToggleAsync(int id);
    Task<ServiceDetailLabel> UpdateAsync(UpdateServiceDetailLabelDto request);
}
