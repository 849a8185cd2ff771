/*
 * Holiday contract: add and update take their own DTOs, the list is scoped by a BaseCenterDto, and
 * delete takes an id.
 */
using VelraNo.Application.DTOs.Requests.Holiday;
using VelraNo.Application.DTOs.Responses.Holiday;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IHolidayService
{
    Task AddAsync(AddHolidayDto request);
    Task UpdateAsync(UpdateHolidayDto request);
    Task<IEnumerable<GetHolidayResponse>> GetAsync(BaseCenterDto dto);
    Task DeleteAsync(int id);
}
