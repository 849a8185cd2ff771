/*
 * Declares adding, listing and removing prescribe group drugs. The list is filtered by doctor id
 * with nullable reason and group ids.
 */
using VelraNo.Application.DTOs.Requests.ReasonForReference;

namespace VelraNo.Application.Contracts.Services
{
    public interface IPrescribeGroupDrugService
    {
        Task AddAsync(CreatePrescribeGroupDrugDto request);

        Task<IEnumerable<PrescribeGroupDrugResponse>> GetAsync(int doctorId, int? reasonId, int? groupId);

        Task RemoveAsync(int id);
    }
}
