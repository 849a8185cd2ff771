/*
 * Declares the license operations for a center: checking for and creating a table, storing a key,
 * activating a license, validating the current license, and deciding whether a request path with
 * its body may proceed.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using VelraNo.License.DTOs;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.License
{
    public interface IVelraNoLicenseService
    {
        bool IsTableExist();
        void CreateTable();
        Task UpdateAsync(string licenseKey, BaseCenterDto centerInfo);
        Task<(bool isAccess, string message)> CheckAccess(PathString path, string requestBody, BaseCenterDto centerInfo);
        Task<LicenseInfoResponseDto> ActivateLicenseAsync(ActivateLicenseKeyRequestDto request, BaseCenterDto centerInfo);
        /// <summary>
        /// forceFromServer defaults to false, and the result pairs a validity flag with the license
        /// details.
        /// </summary>
        Task<(bool isValid, LicenseInfoResponseDto licenseInfo)> CheckLicenseAsync(BaseCenterDto centerInfo, bool forceFromServer = false);
    }
}
