/*
 * Contract for creating, updating and reading one dynamic report setting by id, plus a select list
 * of settings for one DynamicReportType.
 */
using VelraNo.Application.DTOs.Requests.DynamicReportSetting;
using VelraNo.Application.Helpers;
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.Contracts.Services;

public interface IDynamicReportSettingService
{
    Task CreateAsync(CreateDynamicReportSettingDto request);
    Task UpdateAsync(UpdateDynamicReportSettingDto request);
    Task<CreateDynamicReportSettingDto> GetAsync(int id);
    Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(DynamicReportType type);

}
