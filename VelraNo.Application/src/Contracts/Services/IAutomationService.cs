/*
 * Logs in with a LoginDto and returns the result as a string.
 */
using VelraNo.Application.DTOs.Requests.User;

namespace VelraNo.Application.Contracts.Services;

public interface IAutomationService
{
    Task<string> LoginAsync(LoginDto loginDto);
}
