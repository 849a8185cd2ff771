/*
 * Contract for assistant shifts in a center: single add, update and delete, deleting ranges from a
 * list of requests, two list reads, and copying shifts either in one go or day by day.
 */
using VelraNo.Application.DTOs.Requests.CenterAssistantShift;
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;
using VelraNo.Application.DTOs.Responses.CenterAssistantShift;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterAssistantShiftService
    {
        Task<CenterAssistantShift> AddAsync(AddCenterAssistantShiftDto addCenterAssistantShiftDto);
        Task<CenterAssistantShift> UpdateAsync(UpdateCenterAssistantShiftDto request);
        /// <summary>
        /// Filtered by GetCenterAssistantShiftParams, the same type the doctor and secretary shift
        /// lists take.
        /// </summary>
        Task<IEnumerable<GetCenterAssistantShiftResponse>> GetAsync(GetCenterAssistantShiftParams request);
        Task DeleteAsync(int id);
        Task DeleteShiftRangesAsync(List<DeleteAssistantRangePersonShiftDto> request);
        Task<IEnumerable<GetDoctorShiftResponse>> GetAssistantShiftsAsync(GetAssistantShiftRequest request);
        Task CopyAsync(CopyCenterAssistantShiftRequestDto request);
        Task CopyDailyAsync(CopyDailyCenterAssistantShiftRequestDto request,CancellationToken ct = default);
        /// <summary>
        /// Takes a list of the requests CopyDailyAsync takes one at a time; the optional token lets
        /// the caller cancel the copy.
        /// </summary>
        Task BulkCopyDailyAsync(List<CopyDailyCenterAssistantShiftRequestDto> request,CancellationToken ct = default);
    }
}
