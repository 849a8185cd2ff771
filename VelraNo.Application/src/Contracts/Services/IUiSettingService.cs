/*
 * Contract for per-user UI settings: an update from a DTO and a read keyed by the user id.
 */
using VelraNo.Domain.Entities;
using VelraNo.Application.DTOs.Requests.UiSetting;
using VelraNo.Application.DTOs.Responses.UiSetting;

namespace VelraNo.Application.Contracts.Services;

public interface IUiSettingService
{
    Task UpdateAsync(UpdateUiSettingDto updateUiSettingDto);
    Task<GetUiSettingResponse> GetAsync(int userId);
}
