/*
 * Declares reading and saving the municipality report setting, using one
 * MunicipalityReportSettingDto in both directions.
 */
using VelraNo.Application.DTOs.Requests.MunicipalityReportSetting;

namespace VelraNo.Application.Contracts.Services;

public interface IMunicipalityReportSettingService
{
	Task<MunicipalityReportSettingDto> GetAsync();
	Task UpdateAsync(MunicipalityReportSettingDto request);
}
