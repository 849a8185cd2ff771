using VelraNo.Application.DTOs.Requests.CenterServiceReserveTime;
using VelraNo.Application.DTOs.Responses.CenterServiceReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTime;

namespace VelraNo.Application.Contracts.Services
{
    /// <summary>
    /// Service time reservations: listing, reserving, confirming, deleting and free slot lookup.
    /// </summary>
    public interface ICenterServiceReserveTimeService
    {
        public Task<GetCenterServiceReserveTimeResponse> GetReserveTimesAsync(
            GetCenterServiceReserveTimeParams request);

        public Task ReserveTimeAsync(CenterServiceReserveTimeDto reserveTimeDto);
        public Task DeleteReservedTimeAsync(int id);
        /// <summary>
        /// Deletes by requestDate rather than by a reservation id.
        /// </summary>
        public Task DeleteAllReservedTimeAsync(DateTime requestDate);
        /// <summary>
        /// Validation runs against the service times list the caller passes in.
        /// </summary>
        Task ValidateAddReserveTimeAsync(CenterServiceReserveTimeDto reserveTimeDto,
            List<CenterServiceReserveTimeDetailResponse> centerServiceTimes);

        Task ConfirmReserveTimeAsync(ConfirmReserveTimeDto dto);
        Task<List<GetServicesForReserveTimeDto>> GetServicesForReserveTimeAsync(GetServicesForReserveTimeParams request);
        /// <summary>
        /// Shift times and free times take the same parameters and both return
        /// GetFreeTimesForReserveTimeDto.
        /// </summary>
        Task<List<GetFreeTimesForReserveTimeDto>> GetServiceShiftTimesAsync(GetCenterServiceReserveTimesParams request);
        Task<List<GetFreeTimesForReserveTimeDto>> GetCenterServiceFreeTimesAsync(GetCenterServiceReserveTimesParams request);
        /// <summary>
        /// Deletes every service booking of the center on the day, unless one led to a reception or came from a treatment period.
        /// </summary>
        Task CancelReserveTimeAsync(DateTime requestDate);
        /// <summary>
        /// Deletes one booking of the center by id under the same rules.
        /// </summary>
        Task DeleteReserveTimeAsync(int id);
    }
}
