/*
 * Declares office management. One OfficeDto serves both AddAsync, which returns the Office entity,
 * and UpdateAsync. GetUniqueId returns an OfficeUniqueIdDto for an office id.
 */
using VelraNo.Application.DTOs.Requests.Office;
using VelraNo.Application.DTOs.Responses.Office;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Application.Contracts.Services;

public interface IOfficeService
{
	Task<Office> AddAsync(OfficeDto createOfficeDto);

	Task UpdateAsync(OfficeDto updateOfficeDto);

	Task<IEnumerable<OfficeListForResponse>> GetOfficesAsync(string name);

	Task<OfficeForResponse> GetOfficeAsync(int id);

	Task DeleteAsync(int id);

	Task<OfficeUniqueIdDto> GetUniqueId(int id);
}
