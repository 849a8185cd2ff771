/*
 * Declares operations on the services inside a reception service group: reading them by group id
 * or as a select list, and deleting or toggling one by its id.
 */
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;
using VelraNo.Application.DTOs.Requests.ReceptionServiceGroupService;
using VelraNo.Application.DTOs.Responses.CenterService;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IReceptionServiceGroupServiceService
{
    /// <summary>
    /// Takes CreateReceptionServiceGroupServiceDto rather than an update DTO. The interface
    /// declares no separate create member.
    /// </summary>
    public Task UpdateAsync(CreateReceptionServiceGroupServiceDto request);
    public Task<IEnumerable<GetReceptionServiceGroupServiceDto>> GetAsync(int groupId);
    public Task<IEnumerable<GetReceptionServiceGroupServiceSelectListDto>> GetSelectListAsync(GetReceptionServiceGroupServiceParams request);
    public Task DeleteAsync(int id);
    public Task ToggleAsync(int id);


}
