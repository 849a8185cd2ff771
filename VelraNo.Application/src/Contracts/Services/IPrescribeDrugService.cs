/*
 * Declares add, update, delete and listing by reception id for prescribed drugs, plus a per-doctor
 * list of highly used drugs.
 */
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Requests.PrescribeDrug;
using VelraNo.Application.DTOs.Responses.PrescribeDrugs;

namespace VelraNo.Application.Contracts.Services;

public interface IPrescribeDrugService
{
    public Task AddAsync(AddPrescribeDrugDto addPrescribeDrugDto);

    /// <summary>
    /// Update takes AddPrescribeDrugDto, the same type as add.
    /// </summary>
    public Task UpdateAsync(AddPrescribeDrugDto updatePrescribeDrugDto);

    public Task<IEnumerable<PrescribeDrugForResponse>> GetAsync(int receptionId);

    /// <summary>
    /// Deletion takes a DeleteCenterObject rather than a bare id.
    /// </summary>
    public Task DeleteAsync(DeleteCenterObject id);

    public Task<IEnumerable<PrescribeDrugForResponse>> HighlyUsedDrugs(int doctorId);
}
