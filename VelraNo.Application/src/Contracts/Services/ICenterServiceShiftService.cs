/*
 * Contract for center service shifts: add returns the CenterServiceShift entity, update and delete
 * by DTO or id, and a read filtered by a params DTO.
 */
using VelraNo.Application.DTOs.Requests.CenterServiceShift;
using VelraNo.Application.DTOs.Responses.CenterServiceShift;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterServiceShiftService
    {
        Task<CenterServiceShift> AddAsync(CreateCenterServiceShiftDto request);
        Task UpdateAsync(UpdateCenterServiceShiftDto request);
        Task<IEnumerable<CenterServiceShiftResponse>> GetAsync(GetCenterServiceShiftParams request);
        Task DeleteAsync(int id);
    }
}
