/*
 * Declares create, update, read, select-list, delete and toggle operations for reception service
 * groups. Only CreateAsync hands back the entity it made, and both list reads take an optional
 * department id.
 */
using VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IReceptionServiceGroupService
{
    public Task<ReceptionServiceGroup> CreateAsync(CreateReceptionServiceGroupDto request);
    public Task UpdateAsync(UpdateReceptionServiceGroupDto request);
    public Task<IEnumerable<GetReceptionServiceGroupDto>> GetAsync(int? departmentId);
    public Task<GetReceptionServiceGroupDto> GetByIdAsync(int id);
    public Task<IEnumerable<GetReceptionServiceGroupSelectListDto>> GetSelectListAsync(int? departmentId);
    public Task DeleteAsync(int id);
    public Task ToggleAsync(int id);

}
