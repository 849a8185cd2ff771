/*
 * Service device contract: device CRUD, select lists of consumption unit types, device types and
 * calculation types, rental cost calculation, and copying center service shifts.
 */
using VelraNo.Application.DTOs.Requests.CenterServiceShift;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.ServiceDevice;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.ServiceDevice;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.Contracts.Services;

public interface IServiceDeviceService
{
    Task<ServiceDevice> AddAsync(AddServiceDeviceDto request);
    Task UpdateAsync(UpdateServiceDeviceDto request);
    Task<IEnumerable<GetServiceDeviceResponse>> GetAsync(GetServiceDeviceParams request);
    Task DeleteAsync(int id);

    IEnumerable<SelectListResponseDto> GetConsumptionUnitTypes();

    IEnumerable<SelectListResponseDto> GetDeviceTypes();

    IEnumerable<SelectListResponseDto> GetCalculationTypes();

    /// <summary>
    /// Returns a tuple: the cost as a long together with the RentalDeviceCalculationType it was
    /// calculated with.
    /// </summary>
    Task<(long cost, RentalDeviceCalculationType calcType)> CalculateRentalDeviceCostAsync(
        ReceptionRentalDeviceDtoForCalculation receptionRentalDeviceDto);

    Task CopyAsync(CopyCenterServiceShiftRequestDto request);
    /// <summary>
    /// The daily copy takes its own request DTO, separate from the one CopyAsync takes.
    /// </summary>
    Task CopyDailyAsync(CopyDailyCenterServiceShiftRequestDto request);
}
