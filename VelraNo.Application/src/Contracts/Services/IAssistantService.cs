/*
 * Manages assistants. Adding returns the created User, and useTransaction defaults to true.
 * Lookups return SecretaryListResponse by filter, id or national code, and toggling state takes a
 * DeleteCenterObject. It also lists shared folders and gives a select list filtered by name and an
 * optional department.
 */
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Application.DTOs.Responses.Secretary;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IAssistantService
{
    Task<User> AddAsync(CreateAssistantDto request, bool useTransaction = true);
    Task UpdateAsync(UpdateAssistantDto request);
    Task<IEnumerable<SecretaryListResponse>> GetAsync(GetAssistantDto reqquest);
    Task<SecretaryListResponse> GetAsync(int id);
    Task DeleteAsync(int id);
    Task<SecretaryListResponse> GetByNationalCodeAsync(string nationalCode);
    Task ToggleAssistantStateAsync(DeleteCenterObject deleteDto);
    Task<IEnumerable<GetAssistantSharedFolderResponse>> GetSharedFolders();
    Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string name, int? departmentId = default);
}
