/*
 * Declares center license checks. The user counts take an optional clinic id and office id.
 * CheckAccountStatusAsync and CenterCanAddUserAsync return a bare Task with no result value.
 */
using VelraNo.Application.DTOs.Requests.License;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface ILicenseService
{
	Task UpdateNumberOfCenterSystemUsersAsync(UpdateCenterNumberOfUsersDto updateCenterNumberOfUsers);
	Task<int> GetCenterUserActiveCountAsync(int? clinicId, int? officeId);
	Task<int> GetCenterUserCountAsync(int? clinicId, int? officeId);
	Task CheckAccountStatusAsync(int? clinicId, int? officeId);
	Task CenterCanAddUserAsync(BaseCenterDto centerInfo, bool isDoctorPage = false);
}
