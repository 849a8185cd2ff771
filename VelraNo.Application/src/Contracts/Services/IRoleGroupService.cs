/*
 * Role group contract: create returns the new RoleGroup entity, while update, toggle and delete by
 * id return only a Task. Reads come as response DTOs, as a list, by id or as a select list.
 */
using System.Linq.Expressions;
using VelraNo.Application.DTOs.Requests.RoleGroups;
using VelraNo.Domain.Entities;
using Microsoft.AspNetCore.Http;

namespace VelraNo.Application.Contracts.Services;

public interface IRoleGroupService
{
    Task<RoleGroup> CreateAsync(CreateRoleGroupRequest request);
    Task UpdateAsync(UpdateRoleGroupRequest request);
    Task<IEnumerable<GetRoleGroupsResponse>> GetAsync();
    Task<GetRoleGroupByIdResponse> GetByIdAsync(int id);
    Task<IEnumerable<GetRoleGroupSelectListResponse>> GetSelectListAsync();
    Task ToggleAsync(int id);
    Task DeleteAsync(int id);
}
