/*
 * Declares add, update, delete, toggle and lookup operations for WiseText entries, including
 * fetching a single entry at random.
 */
using VelraNo.Application.DTOs.Requests.WiseText;
using VelraNo.Application.DTOs.Responses.WiseText;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IWiseTextService
{
    Task<WiseText> AddAsync(AddWiseTextDto addWiseTextDto);
    Task UpdateAsync(UpdateWiseTextDto updateWiseTextDto);
    Task<IEnumerable<GetWiseTextResponse>> GetAsync();
    /// <summary>
    /// Lacks the Async suffix but still returns a Task, so callers must await it.
    /// </summary>
    Task<GetWiseTextResponse> GetById(int id);
    Task<GetWiseTextResponse> GetRandomAsync();
    Task ToggleAsync(int id);
    Task DeleteAsync(int id);
}
