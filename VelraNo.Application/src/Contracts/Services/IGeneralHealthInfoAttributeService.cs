/*
 * General health info attribute contract: GetAsync takes an optional groupId that defaults to
 * null, GetByGroupIdAsync requires one, and attribute types come back synchronously as select list
 * items.
 */
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfoSetting;
using VelraNo.Application.DTOs.Responses.GeneralHealthInfoSetting;

namespace VelraNo.Application.Contracts.Services;

public interface IGeneralHealthInfoAttributeService
{
    Task<IEnumerable<GeneralHealthInfoSettingResponseDto>> GetAsync(int? groupId = null);
    Task UpdateAsync(UpdateGeneralHealthInfoAttributeDto request);
    IEnumerable<SelectListResponseDto> GetAttributeTypes();
    Task<IEnumerable<GeneralHealthInfoAttributeDto>> GetByGroupIdAsync(int groupId);
}
