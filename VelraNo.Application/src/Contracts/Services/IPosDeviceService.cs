/*
 * Declares add, update, delete and lookups for POS devices. The list is scoped to one bank id, a
 * lookup by id is nullable, and device types come back synchronously as select-list items.
 */
using VelraNo.Application.DTOs.Requests.PosDevice;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IPosDeviceService
{
    Task<PosDevice> AddAsync(AddPosDeviceDto request);

    Task UpdateAsync(UpdatePosDeviceDto request);

    Task DeleteAsync(int id);

    Task<IEnumerable<GetPosDeviceResponse>> GetAsync(int bankId);

    IEnumerable<SelectListResponseDto> GetDeviceTypes();

    Task<GetPosDeviceResponse?> GetByIdAsync(int id);
}
