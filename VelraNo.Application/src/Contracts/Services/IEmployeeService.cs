/*
 * Employee contract whose AddAsync returns a User and defaults useTransaction to true. Reads give
 * SecretaryListResponse for all employees, one id or a national code, and employee types come back
 * synchronously as a select list.
 */
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Secretary;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IEmployeeService
{
    Task<User> AddAsync(UserForCreateDto request, bool useTransaction = true);
    Task UpdateAsync(UserForEditDto request);
    Task<IEnumerable<SecretaryListResponse>> GetAsync();
    Task<SecretaryListResponse> GetAsync(int id);
    Task<SecretaryListResponse> GetByNationalCodeAsync(string nationalCode);
    Task DeleteAsync(int id);
    IEnumerable<SelectListItemDto> GetEmployeeTypes();
    Task ToggleAsync(int id);
}
