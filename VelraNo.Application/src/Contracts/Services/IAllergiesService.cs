/*
 * Supplies allergy groups and signs as select lists, and adds, lists and removes a patient's
 * allergies. Listing takes a patient id and an optional reception id.
 */
using VelraNo.Application.DTOs.Requests.Allergies;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Allergies;

namespace VelraNo.Application.Contracts.Services;

public interface IAllergiesService
{
    Task<IEnumerable<SelectListResponseDto>> GetAllergiesGroupAsync();
    Task<IEnumerable<SelectListResponseDto>> GetAllergiesSignsAsync();
    Task AddPatientAllergyAsync(AddPatientAllergyDto addPatientAllergyDto);
    Task<IEnumerable<GetPatientAllergiesResponse>> GetPatientAllergiesAsync(int patientId, int? receptionId);
    Task RemovePatientAllergyAsync(int id);
}
