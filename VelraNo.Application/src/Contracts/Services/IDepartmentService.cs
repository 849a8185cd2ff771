/*
 * Declares department operations: create, update, read and delete over DTOs, plus a second
 * creation path and a synchronous list of department types.
 */
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDepartmentService
    {
        Task<Department> CreateAsync(AddDepartmentDto departmentDto);
        Task UpdateAsync(UpdateDepartmentDto departmentDto);
        Task<GetDepartmentResponse> GetByIdAsync(int id);
        Task<IEnumerable<GetDepartmentResponse>> GetAsync(GetDepartmentsParams getDepartments);
        Task DeleteAsync(int id);
        /// <summary>
        /// Creates from just a name and a BaseCenterDto, unlike CreateAsync; both return the
        /// Department entity.
        /// </summary>
        Task<Department> CreateForAppAsync(string name, BaseCenterDto centerInfo);
        IEnumerable<SelectListItemDto> GetTypes();
    }
}
