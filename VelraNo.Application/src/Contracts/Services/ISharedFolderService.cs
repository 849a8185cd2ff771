/*
 * Contract for shared folders: create and update both return an int, listing filters by a name
 * string, and GetFolderTypes returns select-list items synchronously.
 */
using VelraNo.Application.DTOs.Requests.SharedFolder;
using VelraNo.Application.Helpers;
using VelraNo.Application.DTOs.Responses.SharedFolder;

namespace VelraNo.Application.Contracts.Services;

public interface ISharedFolderService
{
    Task<int> CreateAsync(CreateSharedFolderDto request);
    Task<int> UpdateAsync(UpdateSharedFolderDto request);
    Task<IEnumerable<GetSharedFolderDto>> GetAsync(string name);
    Task DeleteAsync(int id);
    IEnumerable<SelectListItemDto> GetFolderTypes();
}
