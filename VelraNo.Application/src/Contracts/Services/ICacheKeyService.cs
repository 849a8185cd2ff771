/*
 * Builds cache keys for patient searches and for a center's default patient list.
 */
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICacheKeyService
    {
        /// <summary>
        /// Try-pattern: cacheKey is meaningful only when the method returns true.
        /// </summary>
        bool TryGenerateGetPatientsCacheKey(SearchPatientDto searchDto, out string cacheKey);
        string GetPatientsDefaultCacheKey(BaseCenterDto centerInfo);
    }
}
