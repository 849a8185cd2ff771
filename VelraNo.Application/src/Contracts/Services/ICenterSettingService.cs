using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterSettingService
    {
        Task AddCenterSettingAsync(int clinicId);

        /// <summary>
        /// clinicId and officeId are optional and default to null; either one names the center whose setting is saved.
        /// </summary>
        Task UpdateCenterSettingAsync(CenterSettingDto centerSettingDto, int ?clinicId = null, int? officeId = null);

        /// <summary>
        /// The async and sync reads both accept null centre info, which is their default.
        /// </summary>
        Task<CenterSettingDto> GetCenterSettingAsync(BaseCenterDto centerInfo = null);

        CenterSettingDto GetCenterSetting(BaseCenterDto centerInfo = null);

        /// <summary>
        /// Returns nothing. IsCenterUseTariffAsync below returns the same condition as a bool.
        /// </summary>
        Task ValidateIsCenterUseTariffAsync();

        Task<bool> IsCenterUseTariffAsync();

        Task<CenterSetting> GetByClinicId(int? clinicId);

        Task<CenterSetting> GetByOfficeId(int? officeId);
    }
}
