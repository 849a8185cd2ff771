/*
 * Declares updating and reading lab norm values. GetAsync takes an optional service detail id and
 * an optional lab kit id, and GetOperators is synchronous.
 */
using VelraNo.Application.DTOs.Requests.ServiceDetailLabNormValues;
using VelraNo.Application.Helpers;

namespace VelraNo.Application.Contracts.Services;

public interface ILabNormValueService
{
	Task UpdateAsync(UpdateLabNormValueDto request);
	Task<IEnumerable<LabNormValueItem>> GetAsync(int? serviceDetailId, int? labKitId);
	IEnumerable<SelectListItemDto> GetOperators();
}
