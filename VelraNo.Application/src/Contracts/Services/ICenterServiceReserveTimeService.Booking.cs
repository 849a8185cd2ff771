/*
 * Declares the booking operations for center-service reservations: creating and deleting a
 * reservation, listing free slots, checking requested times and accepting a reception for a doctor
 * reservation, each returning a result wrapper or list.
 */
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTime.Shared;
using VelraNo.Application.DTOs.Responses.Queue.Shared;

namespace VelraNo.Application.Contracts.Services;

public interface ICenterServiceReserveTimeService
{
    #region CRUD

    Task<CreateCenterServiceResult> CreateCenterServiceReserveTimeAsync(CreateCenterServiceReserveTimeDto request);
    /// <summary>
    /// Unlike create, the delete result carries a payload, a list of ReservedTimesForDeleteDto
    /// items, alongside the outcome.
    /// </summary>
    Task<CreateCenterServiceResult<List<ReservedTimesForDeleteDto>>>
        DeleteCenterServiceReserveTimeAsync(int id);

    #endregion

    Task<List<GetFreeTimesForReserveTimeDto>> GetCenterServiceFreeReserveTimesAsync(
        GetCenterServiceReserveTimesParams request);

    Task<CreateCenterServiceResult<ReserveTimeCheckResultDto>> CheckTimesForReserveTimesAsync(
        CheckTimesForReserveTimesDto request);

    Task<CreateCenterServiceResult> AcceptReceptionToDoctorReserveTimeAsync(
        AcceptReceptionToDoctorReserveTimeDto request);
}
