/*
 * Declares department service detail group operations: update, delete by id, and listing by
 * department id. It has no create method.
 */
using VelraNo.Application.DTOs.Requests.DepartmentServiceDetailGroup;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDepartmentServiceDetailGroupService
    {
        Task UpdateAsync(UpdateDepartmentServiceDetailGroupDto request);
        Task<IEnumerable<GetDepartmentServiceDetailGroupResponse>> GetAsync(int departmentId);
        Task DeleteAsync(int id);
    }
}
