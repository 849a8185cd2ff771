/*
 * Secretary management contract. AddAsync creates and returns a User entity, and useTransaction
 * defaults to true.
 */
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Requests.Secretary;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Secretary;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface ISecretaryService
{
    Task<User> AddAsync(UserForCreateDto userForCreate,bool useTransaction=true);
    Task UpdateAsync(UserForEditDto userForEditDto);
    Task<IEnumerable<SecretaryListResponse>> GetAsync(GetSecretaryDto request);
    /// <summary>
    /// Overloads GetAsync: the version above returns a list filtered by a request DTO, this one a
    /// single secretary by id.
    /// </summary>
    Task<SecretaryListResponse> GetAsync(int id);
    Task<SecretaryListResponse> GetByNationalCodeAsync(string nationalCode);
    Task DeleteAsync(int id);
    Task ToggleSecretaryStateAsync(DeleteCenterObject deleteDto);
    /// <summary>
    /// Select list searched by name and optionally narrowed to a department id.
    /// </summary>
    Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string name,int? departmentId = null);
}
