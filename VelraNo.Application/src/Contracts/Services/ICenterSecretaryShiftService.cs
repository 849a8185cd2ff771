/*
 * Contract for secretary shifts in a center: add and update return the CenterSecretaryShift
 * entity, delete works singly or by a list of ranges, and shifts can be read or copied whole or
 * day by day.
 */
using VelraNo.Application.DTOs.Requests.CenterSecretaryShift;
using VelraNo.Application.DTOs.Responses.CenterAssistantShift;
using VelraNo.Application.DTOs.Responses.CenterSecretaryShift;
using VelraNo.Domain.Entities;
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterSecretaryShiftService
    {
        Task<CenterSecretaryShift> AddAsync(AddCenterSecretaryShiftDto addCenterSecretaryShiftDto);
        Task<CenterSecretaryShift> UpdateAsync(UpdateSecretaryCenterShiftDto updateCenterSecretaryShiftDto);
        /// <summary>
        /// Uses the assistant-shift params type for its filter, shared with the doctor and
        /// assistant lists.
        /// </summary>
        Task<IEnumerable<GetCenterSecretaryShiftResponse>> GetAsync(GetCenterAssistantShiftParams request);
        Task DeleteShiftRangesAsync(List<DeleteSecretaryRangePersonShiftDto> request);
        Task DeleteAsync(int id);
        Task CopyAsync(CopyCenterSecretaryShiftRequestDto request);
        Task CopyDailyAsync(CopyDailyCenterSecretaryShiftRequestDto request,CancellationToken ct = default);
        /// <summary>
        /// Batch form of CopyDailyAsync over a list of requests; the optional token allows
        /// cancellation.
        /// </summary>
        Task BulkCopyDailyAsync(List<CopyDailyCenterSecretaryShiftRequestDto> request,CancellationToken ct = default);
    }
}
