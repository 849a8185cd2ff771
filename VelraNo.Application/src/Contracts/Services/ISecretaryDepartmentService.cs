/*
 * Links between secretaries and departments: create, delete and toggle active by id, and list the
 * links of one secretary.
 */
using VelraNo.Application.DTOs.Requests.SecretaryDepartment;

namespace VelraNo.Application.Contracts.Services;

public interface ISecretaryDepartmentService
{
    Task CreateAsync(CreateSecretaryDepartmentDto request);
    Task DeleteAsync(int id);
    Task ToggleActiveAsync(int id);
    Task<IEnumerable<DTOs.Responses.SecretaryDepartment.GetSecretaryDepartmentDto>> GetAsync(int secretaryId);
}
