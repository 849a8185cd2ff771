/*
 * Declares the login step for integrated applications, exchanging a LoginIntegratedAppDto for a
 * TokenDto.
 */
using VelraNo.Application.DTOs.Requests.Integration;
using VelraNo.Application.DTOs.Responses.User;

namespace VelraNo.Application.Contracts.Services;

public interface IIntegrateApplicationsService
{
	Task<TokenDto> Login(LoginIntegratedAppDto request);
}
