/*
 * General health info contract with one update DTO and two reads from the same
 * GetGeneralHealthInfoParams, one of them returning full data, plus a select list per patientId.
 */
using VelraNo.Application.Helpers;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfo;

namespace VelraNo.Application.Contracts.Services;

public interface IGeneralHealthInfoService
{
    Task UpdateAsync(GeneralHealthInfoDto generalHealthInfoDto);
    Task<List<GeneralHealthInfoBodyResponse>> GetAsync(GetGeneralHealthInfoParams getParams);
    Task<List<GeneralHealthInfoBodyFullDataResponse>> GetFullDataAsync(GetGeneralHealthInfoParams getParams);
    Task<List<SelectListItemDto>> GetPatientHealthInfoListAsync(int patientId);

}
