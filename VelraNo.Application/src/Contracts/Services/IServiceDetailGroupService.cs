/*
 * Service detail group contract: create returns the entity, update and delete return only a Task,
 * and the full list takes no parameters.
 */
using VelraNo.Application.DTOs.Requests.ServiceDetailGroup;
using VelraNo.Application.DTOs.Responses.ServiceDetailGroup;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IServiceDetailGroupService
{
    Task<ServiceDetailGroup> CreateAsync(CreateServiceDetailGroupDto request);
    Task UpdateAsync(UpdateServiceDetailGroupDto request);
    Task<IEnumerable<GetServiceDetailGroupListResponse>> GetAsync();
    /// <summary>
    /// The select list takes a text query and an optional department id.
    /// </summary>
    Task<IEnumerable<GetServiceDetailGroupSelectList>> GetSelectListAsync(string query, int? departmentId);
    Task DeleteAsync(int id);
}
