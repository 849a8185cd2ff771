/*
 * Defines doctor-department operations: create, delete, active toggle, listing by doctor id, and a
 * default-room update.
 */
using VelraNo.Application.DTOs.Requests.DoctorDepartment;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorDepartmentService
    {
        Task CreateAsync(CreateDoctorDepartmentDto request);
        Task DeleteAsync(int id);
        Task ToggleActiveAsync(int id);
        Task<IEnumerable<GetDoctorDepartmentDto>> GetAsync(int doctorId);
        /// <summary>
        /// Takes many doctor ids but only a single room id and department id.
        /// </summary>
        Task UpdateDefaultRoomIdAsync(int[] doctorIds, int roomId, int departmentId);
    }
}
