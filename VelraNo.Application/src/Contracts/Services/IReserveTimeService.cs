using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.DTOs.Responses.ReserveTimes;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

/// <summary>
/// Contract for booking, listing, confirming and deleting patient reserve times against doctor
/// queues and shifts.
/// </summary>
public interface IReserveTimeService
{
    Task<List<CreateDoctorQueueResponse>> GetDoctorReserveTimeAsync(GetDoctorReserveTimeParams getDoctorReserveTimeParams);
    Task ReserveTimeAsync(ReserveTimeDto reserveTimeDto);
    Task DeleteReservedTimeAsync(int id);
    Task DeleteAllReservedTimeAsync(DeleteAllReserveTimeDto deleteAllTimesDto);

    /// <summary>
    /// Returns nothing. doctorTimes, v2 and centerInfo all have defaults, so a caller can pass only
    /// the dto.
    /// </summary>
    Task ValidateAddReserveTimeAsync(ReserveTimeDto reserveTimeDto,
        List<CreateDoctorQueueResponse>? doctorTimes = null,
        bool v2 = false, BaseCenterDto? centerInfo = null);

    Task ConfirmReserveTimeAsync(ConfirmReserveTimeDto dto);
    Task<IEnumerable<GetPatientReserveTimesResponse>> GetPatientReserveTimesAsync(GetPatientReserveTimesPrams parameters);

    Task<IEnumerable<GetPatientReserveTimesResponse>> GetCenterPatientReserveTimesAsync(
        GetCenterPatientReserveTimesPrams parameters);

    Task<List<CreateDoctorQueueResponse>> GetDoctorReserveTimeRangeAsync(
        GetDoctorReserveTimeRangeParams getDoctorReserveTimeParams);
    Task<List<GetServicesForReserveTimeDto>> GetServicesForReserveTimeAsync(GetServicesForReserveTimeParams request);
    Task<List<GetDoctorsForReserveTimeDto>> GetDoctorsAsync(GetDoctorsForReserveTimeParams request);
    /// <summary>
    /// throwIfNotFound defaults to true. Passing false is the caller's only way to opt out of that
    /// default.
    /// </summary>
    Task<List<GetFreeTimesForReserveTimeDto>> GetDoctorShiftTimesAsync(GetCenterFreeTimesParams request,BaseCenterDto? centerInfo=null,bool throwIfNotFound = true);
    Task<GetDoctorReserveTimeResponse> GetDoctorReserveTimeV2Async(GetDoctorReserveTimeParamsV2 request,BaseCenterDto? centerInfo=null);
    Task<IEnumerable<GetFilterReserveTimesResponse>> GetFilterReserveTimesAsync(GetFilterReserveTimesPrams parameters);
    /// <summary>
    /// Returns a list of int. createdByIxlaLix defaults to false, and centerInfo may be null.
    /// </summary>
    Task<List<int>> ReserveTimeV2Async(ReserveTimeDto reserveTimeDto,BaseCenterDto?centerInfo=null, bool createdByIxlaLix = false);
    /// <summary>
    /// Has the same return type and optional arguments as ReserveTimeV2Async, but takes a
    /// ReplaceReserveTimeDto.
    /// </summary>
    Task<List<int>> ReplaceReserveTimeV2Async(ReplaceReserveTimeDto reserveTimeDto, BaseCenterDto? centerInfo = null, bool createdByIxlaLix = false);
    Task UpdateReserveTimeCommentAsync(UpdateReserveTimeCommentDto request);
    /// <summary>
    /// The dates of the center's doctor shift ranges, in order.
    /// </summary>
    Task<List<DateTime>?> GetCenterShiftDays(BaseCenterDto requestDto, CancellationToken cancellationToken);
    /// <summary>
    /// Dissolves a booking group; without a patient id its bookings pass to the group creator's
    /// patient, who is texted for each.
    /// </summary>
    Task DeleteAllReserveTimeGroups(Guid? groupId, int? patientId, CancellationToken cancellationToken);
    Task<List<DoctorReserveTime>> GetReserveTimesForDate(DateTime startDate, DateTime endDate, CancellationToken cancellationToken);
    /// <summary>
    /// Texts each phone booked from startDate to endDate its latest booking, in the center's weekly
    /// schedule text, and stamps the last send.
    /// </summary>
    Task RunWeekScheduleSms(DateTime startDate, DateTime endDate, string? type, CancellationToken cancellationToken, int createdByUserId);
}
