/*
 * General health info category contract: CreateAsync returns the GeneralHealthInfoCategory entity,
 * the list read takes no filter, delete takes an id, and category types come back synchronously.
 */
using VelraNo.Application.Helpers;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfoCategory;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IGeneralHealthInfoCategoryService
{
    Task<GeneralHealthInfoCategory> CreateAsync(CreateGeneralHealthInfoCategoryDto request);
    Task UpdateAsync(UpdateGeneralHealthInfoCategoryDto request);
    Task<IEnumerable<GetGeneralHealthInfoCategoryResponse>> GetAsync();
    Task DeleteAsync(int id);
    IEnumerable<SelectListItemDto> GetCategoryTypes();
}
