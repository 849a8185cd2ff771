/*
 * Declares add, update, delete and listing by reception id for prescribed laboratory items.
 */
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Requests.PrescribedLaboratory;
using VelraNo.Application.DTOs.Responses.PrescribeLaboratory;

namespace VelraNo.Application.Contracts.Services;

public interface IPrescribeLaboratoryService
{
    public Task AddAsync(AddPrescribedLaboratoryDto addPrescribedLaboratoryDto);

    /// <summary>
    /// Update takes AddPrescribedLaboratoryDto, the same type as add.
    /// </summary>
    public Task UpdateAsync(AddPrescribedLaboratoryDto updatePrescribedLaboratoryDto);

    public Task<IEnumerable<PrescribeLaboratoryForResponse>> GetAsync(int receptionId);

    /// <summary>
    /// Deletion takes a DeleteCenterObject, as in the prescribed drug contract.
    /// </summary>
    public Task DeleteAsync(DeleteCenterObject id);
}
