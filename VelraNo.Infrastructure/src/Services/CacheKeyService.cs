/*
 * Decides whether a patient search is the default, unfiltered first-page listing, whose result can
 * then be shared under one key per clinic and office. Any filter, a non-first page, an unexpected
 * page size or a request for deleted patients yields no key. GetPatientsDefaultCacheKey is public,
 * so the same key can be built from a center without a search request.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services
{
    public class CacheKeyService : ICacheKeyService, IScopedDependency
    {
        private ICenterService _centerService;

        public CacheKeyService(ICenterService centerService)
        {
            _centerService = centerService;
        }

        /// <summary>
        /// Returns true with a key only for non-deleted patients, page 1 and page size 25 or 50,
        /// with no filter set. Otherwise it returns false with a null key.
        /// </summary>
        public bool TryGenerateGetPatientsCacheKey(SearchPatientDto searchDto, out string cacheKey)
        {
            // Set first so that every false path leaves the out value null.
            cacheKey = null;

            if (searchDto.IsDelete == true)
            {
                return false;
            }

            // For example, PageSize 25 with PageNumber 1 passes, while PageSize 25 with PageNumber
            // 2, or PageSize 10, returns false.
            if ((searchDto.PageSize != 50 && searchDto.PageSize != 25) || searchDto.PageNumber != 1)
            {
                return false;
            }

            // Any filter makes the result specific to the request. A collection filter counts as
            // set whenever it is non-null, even if it is empty.
            if (searchDto.PatientId != null ||
                !string.IsNullOrEmpty(searchDto.ArchiveCode) ||
                !string.IsNullOrEmpty(searchDto.FirstName) ||
                !string.IsNullOrEmpty(searchDto.LastName) ||
                !string.IsNullOrEmpty(searchDto.NationalCode) ||
                !string.IsNullOrEmpty(searchDto.Mobile) ||
                !string.IsNullOrEmpty(searchDto.SmsPhone) ||
                !string.IsNullOrEmpty(searchDto.FatherName) ||
                searchDto.BirthDate != null ||
                searchDto.InsuranceId != null ||
                searchDto.DebtAmountMoreThan != null ||
                searchDto.Gender != null ||
                searchDto.Job != null ||
                searchDto.Education != null ||
                searchDto.CustomId != null ||
                searchDto.ReasonForReferenceId != null ||
                searchDto.AreaId != null ||
                searchDto.GroupId != null ||
                searchDto.InsuranceIds != null ||
                searchDto.SupplementInsuranceIds != null ||
                searchDto.ServiceDetailIds != null ||
                searchDto.ServiceDetailGroupIds != null ||
                searchDto.ReceptionDoctorIds != null ||
                searchDto.ReceptionAssistantIds != null ||
                searchDto.ReceptionCreatorIds != null ||
                searchDto.ReceptionDepartmentIds != null ||
                searchDto.ReceptionDateFrom != null ||
                searchDto.ReceptionDateUpTo != null ||
                searchDto.ReceptionDateUpTo != null ||
                searchDto.GeneralHealthInfoAttributeId != null ||
                searchDto.GeneralHealthInfoValues != null)
            {
                return false;
            }
            else
            {
                // The key depends only on the current center, not on the request.
                var centerInfo = _centerService.GetCenterId();
                cacheKey = GetPatientsDefaultCacheKey(centerInfo);
                return true;
            }
        }

        public string GetPatientsDefaultCacheKey(BaseCenterDto centerInfo)
        {
            // For example, ClinicId 3 and OfficeId 7 give "get-patients-3-7".
            return $"get-patients-{centerInfo.ClinicId}-{centerInfo.OfficeId}";
        }
    }
}
