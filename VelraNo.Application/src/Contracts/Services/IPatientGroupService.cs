/*
 * Declares create, update, delete and two reads for patient groups: a full response list and a
 * lighter select-list form.
 */
using VelraNo.Application.DTOs.Requests.PatientGroup;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IPatientGroupService
{
    /// <summary>
    /// Creation returns the domain entity, not a response DTO.
    /// </summary>
    Task<PatientGroup> CreateAsync(CreatePatientGroupDto request);

    Task DeleteAsync(int id);

    Task<IEnumerable<GetPatientGroupResponse>> GetAsync();

    Task<IEnumerable<GetPatientGroupSelectListResponse>> GetSelectListAsync();

    Task UpdateAsync(UpdatePatientGroupDto request);
}
