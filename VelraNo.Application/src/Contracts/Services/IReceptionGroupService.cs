/*
 * Declares create, update, delete and toggle for reception groups, with reads by id, as a full
 * list and as a select list.
 */
using VelraNo.Application.DTOs.Requests.ReceptionGroup;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IReceptionGroupService
{
    Task<ReceptionGroup> CreateAsync(CreateReceptionGroupDto request);

    Task UpdateAsync(UpdateReceptionGroupDto request);

    Task<GetReceptionGroupDto> GetByIdAsync(int id);

    Task<IEnumerable<GetReceptionGroupDto>> GetAsync();

    Task<IEnumerable<GetReceptionGroupSelectListDto>> GetSelectListAsync();

    Task DeleteAsync(int id);

    Task ToggleAsync(int id);
}
