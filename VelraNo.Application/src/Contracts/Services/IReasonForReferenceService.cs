/*
 * Declares add, update, delete and reads for reasons for reference.
 */
using VelraNo.Application.DTOs.Requests.ReasonForReference;
using VelraNo.Application.DTOs.Responses.ReasonForReference;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface IReasonForReferenceService
    {
        /// <summary>
        /// Add and update share ReasonForReferenceDto, and add returns the entity.
        /// </summary>
        Task<ReasonForReference> AddAsync(ReasonForReferenceDto createReasonForReferenceDto);

        Task UpdateAsync(ReasonForReferenceDto editReasonForReferenceDto);

        /// <summary>
        /// Both doctorId and name are nullable, so either filter may be passed as null.
        /// </summary>
        Task<IEnumerable<ReasonForReferenceForResponse>> GetReasonForReferencesAsync(int? doctorId, string? name);

        Task<ReasonForReferenceForResponse> GetReasonForReferenceAsync(int id);

        Task DeleteAsync(int id);

        /// <summary>
        /// Returns a bool for an existence check by id.
        /// </summary>
        Task<bool> IsExistAsync(int reasonForReferenceId);
    }
}
