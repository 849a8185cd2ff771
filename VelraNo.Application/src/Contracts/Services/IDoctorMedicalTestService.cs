/*
 * Declares doctor medical test operations: create and update return nothing, reads return
 * GetDoctorMedicalTestResponse by id or paged, and delete takes an id.
 */
using VelraNo.Application.DTOs.Requests.DoctorMedicalTests;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorMedicalTestService
    {
        Task CreateAsync(AddDoctorMedicalTestDto DoctorMedicalTestDto);
        Task UpdateAsync(UpdateDoctorMedicalTestDto DoctorMedicalTestDto);
        Task<GetDoctorMedicalTestResponse> GetByIdAsync(int id);
        Task<PagedList<GetDoctorMedicalTestResponse>> GetAsync(GetDoctorMedicalTestsParams getDoctorMedicalTests);
        Task DeleteAsync(int id);
    }
}
