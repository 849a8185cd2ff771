/*
 * Declares doctor assistant operations: create, delete by id, and listing by doctor id, which
 * returns SecretaryListResponse items.
 */
using VelraNo.Application.DTOs.Requests.DoctorAssistant;
using VelraNo.Application.DTOs.Responses.Secretary;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorAssistantService
    {
        Task CreateAsync(CreateDoctorAssistantRequest request);
        Task<IEnumerable<SecretaryListResponse>> GetAsync(int doctorId);
        Task DeleteAsync(int id);
    }
}
