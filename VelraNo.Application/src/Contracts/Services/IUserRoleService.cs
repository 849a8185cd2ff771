/*
 * Contract for assigning roles and role groups to users, read and updated through DTOs;
 * AssignDefaultRolesAsync takes a user id, a user type and the center info.
 */
using VelraNo.Application.DTOs.Requests.UserRoles;
using VelraNo.Application.DTOs.Responses.UserRoles;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IUserRoleService
{
    Task UpdateUserRolesAsync(UpdateUserRolesDto updateUserRolesDto);
    Task<IEnumerable<GetUserRolesResponse>> GetUserRolesAsync(DTOs.Requests.User.GetUserRolesDto dto);
    Task AssignDefaultRolesAsync(int userId, Shared.AppEnums.AppUserType userType, BaseCenterDto centerInfo);
    Task UpdateUserRoleGroupAsync(UpdateUserRoleGroupDto request);
    Task<IEnumerable<GetUserRolesGroupResponse>> GetUserRoleGroupsAsync(int userId);
}
