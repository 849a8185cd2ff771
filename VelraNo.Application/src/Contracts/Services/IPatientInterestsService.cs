/*
 * Declares adding, listing and deleting patient interests, with listing filtered by patient id, a
 * name and a nullable reception id.
 */
using VelraNo.Application.DTOs.Requests.Interests;
using VelraNo.Application.DTOs.Responses.Interests;

namespace VelraNo.Application.Contracts.Services;

public interface IPatientInterestsService
{
    Task AddAsync(AddPatientInterestDto addPatientInterestDto);

    Task<IEnumerable<GetPatientInterestResponse>> GetAsync(int patientId, string name, int? receptionId);

    Task DeleteAsync(int id);
}
