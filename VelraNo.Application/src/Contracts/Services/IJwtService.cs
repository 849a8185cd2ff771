/*
 * Declares JWT issuance for users with their office and clinic id arrays, for integrated
 * applications and for a selected center. The read methods take the raw token string, and the two
 * id readers return nullable ints that callers must check.
 */
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IJwtService
{
	JwtToken CreateToken(User user, int[] offices, int[] clinics);

	int? GetNameIdentifierByToken(string token);
	
	JwtToken CreateIntegrateAppToken(IntegrateApplication application);

	int? GetIntegrateAppIdByToken(string token);

	string GetClaim(string token, string claimType);
	/// <summary>
	/// This overload needs the user, the center login request and an existing auth token; the next
	/// one builds from a BaseCenterDto alone.
	/// </summary>
	JwtToken CreateCenterToken(User user, LogInToCenterRequestDto request, string authToken);
	JwtToken CreateCenterToken(BaseCenterDto centerInfo);
}
