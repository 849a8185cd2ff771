/*
 * Contract for service results covering create, update, paged and single reads, select lists,
 * delete and toggle; reads return GetServiceResultDto shapes, while CreateAsync returns the
 * entity.
 */
using VelraNo.Application.DTOs.Requests.ServiceResult;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IServiceResultService
{
    Task<ServiceResult> CreateAsync(CreateServiceResultDto request);
    Task UpdateAsync(UpdateServiceResultDto request);
    Task<PagedList<GetServiceResultDto>> GetAsync(GetServiceResultParams request);
    Task<GetServiceResultDto> GetByIdAsync(int id);
    Task<IEnumerable<GetServiceResultSelectListDto>> GetSelectListAsync(string code, Shared.AppEnums.ServiceResultType? type);
    Task DeleteAsync(int id);
    Task ToggleAsync(int id);
    /// <summary>
    /// The only synchronous member; it needs no id or query input.
    /// </summary>
    IEnumerable<Helpers.SelectListItemDto> GetTypes();
}
