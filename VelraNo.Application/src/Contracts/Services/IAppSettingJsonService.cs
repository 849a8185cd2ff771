/*
 * Reads and updates app settings, using one DTO type for both directions.
 */
using VelraNo.Application.DTOs.Requests.AppSettings;

namespace VelraNo.Application.Contracts.Services;

public interface IAppSettingJsonService
{
    Task UpdateAsync(UpdateAppSettingJsonItemRequestDto dto);
    Task<UpdateAppSettingJsonItemRequestDto> GetAsync();
}
