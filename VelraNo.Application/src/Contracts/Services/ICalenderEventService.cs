/*
 * Contract for calendar events: add, update, an unfiltered list and removal by id, plus a separate
 * read of event groups with their own response type.
 */
using VelraNo.Application.DTOs.Requests.Calender;
using VelraNo.Application.DTOs.Responses.Calender;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICalenderEventService
    {
        Task AddCalenderEventAsync(AddCalenderEventDto addCalenderEventDto);
        Task UpdateCalenderEventAsync(EditCalenderEventDto editCalender);
        Task<IEnumerable<GetCalenderEventResponse>> GetCalenderEvents();
        Task RemoveCalenderEventAsync(int id);
        Task<IEnumerable<GetClaenerEventGroupResponse>> GetCalenderEventGoups();
    }
}
