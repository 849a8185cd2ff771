/*
 * Async contract for service device shift records; writes take request DTOs, and AddAsync hands
 * back the domain entity rather than a response DTO.
 */
using VelraNo.Application.DTOs.Requests.ServiceDeviceShift;
using VelraNo.Application.DTOs.Responses.ServiceDeviceShift;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IServiceDeviceShiftService
{
    Task<ServiceDeviceShift> AddAsync(CreateServiceDeviceShiftDto request);
    Task UpdateAsync(UpdateServiceDeviceShiftDto request);
    Task<IEnumerable<ServiceDeviceShiftResponse>> GetAsync(DTOs.Requests.CenterServiceShift.GetCenterServiceShiftParams request);
    Task DeleteAsync(int id);
}
