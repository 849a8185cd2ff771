/*
 * Contract for users: create and edit, lookups by national code, center user listings both plain
 * and paged, admin removal, role checks that return a bool or only complete, login info, and the
 * current user's id, type and sign-in state.
 */
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Domain.Entities;
using VelraNo.Application.DTOs.Responses.Secretary;
using VelraNo.Shared.AppEnums;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IUserService
{
    Task<User> AddAsync(UserForCreateDto user);
    Task UpdateAsync(UserForEditDto user);
    Task<User> FindUserByNationalCodeAsync(int? clinicId, int? officeId, string nationalCode);
    Task<IEnumerable<CenterUsersResponse>> GetCenterUsersAsync(BaseCenterDto dto);
    Task<SecretaryListResponse> GetUserByNationalCodeAsync(string nationalCode);
    Task<UserInfoResponse> GetUserInfoAsync();
    Task<PagedList<GetCenterUserDetailsResponse>> GetCenterUsersDetailAsync(GetCenterUsersDetailPagedParamsRequestDto request);
    /// <summary>
    /// Returns a ValueTask, so its result should be awaited only once.
    /// </summary>
    ValueTask<string> GenerateUniqueRandomNationalCode();
    Task RemoveAdminAsync(RemoveAdminDto removeAdminDto);
    /// <summary>
    /// The optional msg defaults to null; the Validate members return a bare Task, unlike the Is
    /// checks, which return a bool.
    /// </summary>
    Task ValidateUserIsSuperAdmin(string msg = null);
    Task ValidateUserIsAdmin();
    Task ValidateUserIsDoctor();
    Task ValidateUserIsAdmin_Doctor();
    Task<bool> IsAdminAsync(int userId, BaseCenterDto centerInfo);
    int CurrentUserId();
    bool IsAuthenticated();
    Task<bool> IsSuperAdminAsync(int userId);
    Task<UserInfoForLoginResponse> GetUserInfoForLoginAsync(User user);
    Task<UserInfoForLoginResponse> GetUserInfoForLoginAsync(int userId);
    AppUserType CurrentUserTypeId();
}
