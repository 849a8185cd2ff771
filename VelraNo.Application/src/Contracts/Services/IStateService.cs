/*
 * Contract for State records from the RecentlyAdded entity namespace; AddAsync returns the entity,
 * while both reads return StateListForResponse, filtered by name or fetched by id.
 */
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Application.DTOs.Requests.State;
using VelraNo.Application.DTOs.Responses;

namespace VelraNo.Application.Contracts.Services;

public interface IStateService
{
    Task<State> AddAsync(CreateStateDto createStateDto);
    Task UpdateAsync(EditStateDto editState);
    Task<IEnumerable<StateListForResponse>> GetStatesAsync(string name);
    Task<StateListForResponse> GetStateAsync(int id);
    Task DeleteAsync(int id);
}
