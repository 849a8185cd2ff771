/*
 * Contract for doctor shifts in a center: add and update return the CenterDoctorShift entity,
 * delete works singly or by a list of ranges, and shifts can be read or copied whole or day by
 * day.
 */
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;
using VelraNo.Application.DTOs.Responses.CenterAssistantShift;
using VelraNo.Application.DTOs.Responses.CenterDoctorShift;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterDoctorShiftService
    {
        Task<CenterDoctorShift> AddAsync(AddCenterDoctorShiftDto addCenterDoctorShiftDto);
        Task<CenterDoctorShift> UpdateAsync(UpdateCenterDoctorShiftDto request);
        /// <summary>
        /// Filtered by the assistant-shift params type, which the assistant and secretary lists
        /// also use.
        /// </summary>
        Task<IEnumerable<GetCenterDoctorShiftResponse>> GetAsync(GetCenterAssistantShiftParams getCenterDoctorShiftParams);
        Task DeleteAsync(int id);
        Task DeleteShiftRangesAsync(List<DeleteRangePersonShiftDto> request);
        Task<IEnumerable<GetDoctorShiftResponse>> GetDoctorShiftsAsync(GetDoctorShiftRequest request);
        Task CopyAsync(CopyCenterDoctorShiftRequestDto request);
        Task CopyDailyAsync(CopyDailyCenterDoctorShiftRequestDto request,CancellationToken ct = default);
        /// <summary>
        /// Batch form of CopyDailyAsync over a list of requests, cancellable through the optional
        /// token.
        /// </summary>
        Task BulkCopyDailyAsync(List<CopyDailyCenterDoctorShiftRequestDto> request,CancellationToken ct = default);
    }
}
