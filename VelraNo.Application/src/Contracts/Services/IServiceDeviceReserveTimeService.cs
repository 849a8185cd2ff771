using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.ServiceDevice;
using VelraNo.Application.DTOs.Requests.ServiceDeviceReseveTime;
using VelraNo.Application.DTOs.Responses.ServiceDevice;
using VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;
using VelraNo.Domain.Entities.Physiotherapy;

namespace VelraNo.Application.Contracts.Services;

public interface IServiceDeviceReserveTimeService
{
    Task<GetServiceDeviceReserveTimeResponse> GetReserveTimesAsync(
        GetServiceDeviceReserveTimeParams request);

    /// <summary>
    /// Returns a list of int, as ReplaceReserveTimeAsync does.
    /// </summary>
    Task<List<int>> ReserveTimeAsync(ServiceDeviceReserveTimeDto reserveTimeDto);
    Task<List<int>> ReplaceReserveTimeAsync(ReplaceServiceDeviceReserveTimeDto reserveTimeDto);
    Task DeleteReservedTimeAsync(int id);
    /// <summary>
    /// Clears by date alone, unlike the doctor contract, which takes a DTO.
    /// </summary>
    Task DeleteAllReservedTimeAsync(DateTime requestDate);

    /// <summary>
    /// centerServiceTimes is required here, unlike the optional doctorTimes in the doctor contract.
    /// </summary>
    Task ValidateAddReserveTimeAsync(ServiceDeviceReserveTimeDto reserveTimeDto,
        List<ServiceDeviceReserveTimeDetailResponse> centerServiceTimes);

    Task ConfirmReserveTimeAsync(ConfirmReserveTimeDto dto);
    Task<List<GetServiceDeviceForReserveTimeResponse>> GetDevicesForReserveTimeAsync(
        GetDevicesForReserveTimeParams request);

    Task<List<GetFreeTimesForReserveTimeDto>> GetServiceDeviceFreeTimesAsync(
        GetServiceDeviceFreeTimesParams request);
    /// <summary>
    /// Takes a GetRequiredDurationForServiceDto and returns a CalculateDurationForServiceResponse.
    /// </summary>
    Task<CalculateDurationForServiceResponse> CalculateDurationForServiceAsync(GetRequiredDurationForServiceDto request);

    /// <summary>
    /// One page of the device bookings, ordered by the request's column.
    /// </summary>
    Task<GetServiceDeviceReserveTimeResponse> GetServiceDeviceReserveTimes(GetServiceDeviceReserveTimeRequest request);
    /// <summary>
    /// Deletes every device booking of the center on the day, unless one led to a reception or came from a treatment period.
    /// </summary>
    Task DeleteReserveTime(DateTime requestDate);
    /// <summary>
    /// Deletes one device booking of the center (with its group) under the same rules.
    /// </summary>
    Task DeleteAsync(int id);
}
