/*
 * Contract for clinics: add and update share ClinicDto, reads use a list response filtered by name
 * or a detail response by id, and delete works by id.
 */
using VelraNo.Application.DTOs.Requests.Clinic;
using VelraNo.Application.DTOs.Responses.Clinic;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Application.Contracts.Services
{
    public interface IClinicService
    {
        Task<Clinic> AddAsync(ClinicDto createClinicDto);
        Task UpdateAsync(ClinicDto updateClinicDto);
        Task<IEnumerable<ClinicListForResponse>> GetClinicsAsync(string name);
        Task<ClinicForResponse> GetClinicAsync(int id);
        Task DeleteAsync(int id);
        /// <summary>
        /// Returns the clinic's unique id wrapped in a ClinicUniqueIdDto.
        /// </summary>
        Task<ClinicUniqueIdDto> GetUniqueId(int id);
    }
}
