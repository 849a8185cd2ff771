/*
 * Contract for shift times: CreateAsync returns the ShiftTime entity, GetAsync maps a request DTO
 * to response DTOs, and update and delete return nothing.
 */
using VelraNo.Application.DTOs.Requests.ShiftTime;
using VelraNo.Application.DTOs.Responses.ShiftTime;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IShiftTimeService
{
    Task<ShiftTime> CreateAsync(CreateShiftTimeDto request);
    Task DeleteAsync(int id);
    Task<IEnumerable<GetShiftTimeResponseDto>> GetAsync(GetShiftTimeRequestDto request);
    Task UpdateAsync(UpdateShiftTimeDto request);
}
