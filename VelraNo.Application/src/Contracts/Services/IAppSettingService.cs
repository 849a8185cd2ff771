/*
 * Reads and updates app settings as one AppSettingDto.
 */
using VelraNo.Application.DTOs.Requests.AppSetting;

namespace VelraNo.Application.Contracts.Services;

public interface IAppSettingService
{
    Task UpdateASync(AppSettingDto appSettingDto);
    Task<AppSettingDto> GetAsync();
}
