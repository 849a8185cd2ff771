using VelraNo.Application.DTOs.Requests.AssistantReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Responses.AssitantReserveTime;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IAssistantReserveTimeService
{
    Task<GetAssistantReserveTimeResponse> GetReserveTimesAsync(GetAssistantReserveTimeParams request);

    /// <summary>
    /// centerInfo defaults to null and throwIfNotFound defaults to true.
    /// </summary>
    Task<List<GetFreeTimesForReserveTimeDto>> GetShiftTimesAsync(GetCenterFreeTimesParams request,
        BaseCenterDto centerInfo = null, bool throwIfNotFound = true);

    /// <summary>
    /// Returns a list of ints, so one call may yield several entries.
    /// </summary>
    Task<List<int>> ReserveTimeAsync(AssistantReserveTimeDto request);
    Task<List<int>> ReplaceReserveTimeAsync(ReplaceAssistantReserveTimeDto request);
    Task DeleteReservedTimeAsync(int id);
    Task DeleteAllReservedTimeAsync(DateTime requestDate);
    Task<List<GetAssistantForReserveTimeResponse>> GetAssistantsForReserveTimeAsync(GetAssistantForReserveTimeParams request);

    Task<List<GetFreeTimesForReserveTimeDto>> GetServiceDeviceFreeTimesAsync(
        GetAssistantFreeTimesParams request);

    Task ConfirmReserveTimeAsync(ConfirmReserveTimeDto request);
    /// <summary>
    /// Checks by id and returns only a flag.
    /// </summary>
    Task<bool> IsExist(int assistantReserveTimeId);
    /// <summary>
    /// Deletes every assistant booking of the center on the day, unless one led to a reception or came from a treatment period.
    /// </summary>
    Task DeleteAssistantReserveTimes(DateTime requestDate);
    /// <summary>
    /// Deletes one assistant booking of the center (with its group) under the same rules.
    /// </summary>
    Task DeleteDoctorReserveTimeAsync(int id);
}
