/*
 * Declares doctor-secretary operations: add, list by GetDoctorSecretariesDto, delete one by id, or
 * delete several by an id array.
 */
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Responses.Secretary;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorSecretaryService
    {
        Task AddDoctorSecretaryAsync(AddDoctorSecretaryDto doctorSecretaryDto);
        Task<IEnumerable<SecretaryListResponse>> GetDoctorSecretariesAsync(GetDoctorSecretariesDto dto);
        Task DeleteDoctorSecretaryAsync(int id);
        Task DeleteDoctorsSecretariesAsync(int[] id);
    }
}
