/*
 * Declares account operations: logging in and out, changing and resetting passwords, updating
 * account info, and issuing automation and center tokens. LoginAsync has three overloads. One
 * takes credentials in a LoginDto. The other two take only a username, one of them with a user
 * type. The center token comes back as a JwtToken, while each login returns a LoginResponse.
 */
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Automation;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Models;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.Contracts.Services;

public interface IAccountService
{
    Task UpdateAccountInfoAsync(ChangeUserPasswordDto changeUserPasswordDto);
    Task<LoginResponse> LoginAsync(LoginDto request);
    Task ChangePasswordAsync(ChangePasswordDto changePasswordDto);
    Task<string> GetAutomationTokenAsync(GetAutomationTokenDto getAutomationTokenDto);
    Task ResetPasswordAsync(ResetPasswordDto resetPasswordDto);
    Task LogOutAsync(LogOutDto logOutDto);
    Task<JwtToken> GetCenterTokenAsync(LogInToCenterRequestDto request);
    Task<LoginResponse> LoginAsync(string username, AppUserType userType);
    Task<LoginResponse> LoginAsync(string username);
}
