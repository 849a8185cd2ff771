/*
 * Declares a log contract: add entries from a DTO, search them as a paged list, and list log types
 * as select-list items.
 */
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services
{
    public interface IAlbenorLogService
    {
        Task AddLogsAsync(AddLogDto addLogDto);
        Task<PagedList<GetLogResponse>> GetLogsAsync(SearchLogParams searchLogParams);
        /// <summary>
        /// The only synchronous member here, so log types come back without awaiting.
        /// </summary>
        IEnumerable<SelectListResponseDto> GetLogTypes();
    }
}
