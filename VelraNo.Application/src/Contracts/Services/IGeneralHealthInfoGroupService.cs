/*
 * General health info group contract: AddAsync returns the GeneralHealthInfoGroup entity, listing
 * needs a categoryId, and update and delete take a DTO and an id.
 */
using VelraNo.Application.DTOs.Requests.GeneralHealthInfoGroup;
using VelraNo.Application.DTOs.Responses.GeneralHealthInfoGroup;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IGeneralHealthInfoGroupService
{
    Task<GeneralHealthInfoGroup> AddAsync(CreateGeneralHealthInfoGroupDto request);
    Task UpdateAsync(UpdateGeneralHealthInfoGroupDto request);
    Task<IEnumerable<GetGeneralHealthInfoGroupDto>> GetAsync(int categoryId);
    Task DeleteAsync(int id);
}
