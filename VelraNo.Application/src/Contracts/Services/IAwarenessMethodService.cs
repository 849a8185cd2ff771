/*
 * Manages awareness methods. Creating returns the entity. Reads come by id, as a paged list or as
 * a select list. Deleting, toggling and the existence check each work by id.
 */
using VelraNo.Application.DTOs.Requests.AwarenessMethods;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IAwarenessMethodService
{
    Task<AwarenessMethod> CreateAsync(CreateAwarenessMethodDto request);
    Task UpdateAsync(UpdateAwarenessMethodDto request);
    Task<GetAwarenessMethodResponse> GetByIdAsync(int id);
    Task<PagedList<GetAwarenessMethodResponse>> GetAsync(GetAwarenessRequestParams request);
    Task<IEnumerable<GetAwarenessMethodSelectListResponse>> GetSelectListAsync();

    Task DeleteAsync(int id);
    Task ToggleAsync(int id);

    Task<bool> AwarenessMethodIsExist(int awarenessMethodId);
}
