/*
 * Contract for a patient's vital signs: AddAsync returns the entity, the list read takes a patient
 * id and an optional doctor id that defaults to null, and update and remove return nothing.
 */
using VelraNo.Application.DTOs.Requests.VitalSign;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.DTOs.Responses.VitalSign;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IVitalSignService
{
    Task<VitalSign> AddAsync(AddVitalSignDto addVitalSignDto);
    Task UpdateAsync(UpdateVitalSignDto updateVitalSignDto);
    Task<IEnumerable<VitalSignForResponse>> GetAsync(int patientId, int? doctorId = null);
    Task<VitalSignForResponse> GetByIdAsync(int id);
    Task RemoveAsync(int id);
}
