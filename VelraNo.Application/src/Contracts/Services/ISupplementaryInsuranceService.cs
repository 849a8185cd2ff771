/*
 * Contract for supplementary insurers: a full list, a select list filtered by name and an optional
 * id, and an existence check by id.
 */
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Helpers;

namespace VelraNo.Application.Contracts.Services;

public interface ISupplementaryInsuranceService
{
    Task<IEnumerable<SelectListResponseDto>> GetAsync();
    Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string name, int? id = null);
    Task<bool> IsExistAsync(int supplementInsuranceId);
}
