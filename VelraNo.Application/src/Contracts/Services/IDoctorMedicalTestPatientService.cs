/*
 * Defines doctor medical test patient operations. Create and update return nothing, and reads
 * return GetDoctorMedicalTestPatientResponsDto, either by id or as a PagedList.
 */
using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorMedicalTestPatientService
    {
        /// <summary>
        /// Parameter names start with an uppercase letter, and named arguments must match that
        /// casing.
        /// </summary>
        Task CreateAsync(AddDoctorMedicalTestPatientRequestDto DoctorMedicalTestPatientDto);
        Task UpdateAsync(UpdateDoctorMedicalTestPatientRequestDto DoctorMedicalTestPatientDto);
        Task<GetDoctorMedicalTestPatientResponsDto> GetByIdAsync(int id);
        Task<PagedList<GetDoctorMedicalTestPatientResponsDto>> GetAsync(GetDoctorMedicalTestPatientParams getDoctorMedicalTestPatients);
        Task DeleteAsync(int id);
    }
}
