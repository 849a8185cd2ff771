/*
 * Declares create, update, delete and name-filtered listing of interests. Only GetAsync returns
 * data, as GetInterestResponse items.
 */
using VelraNo.Application.DTOs.Requests.Interests;
using VelraNo.Application.DTOs.Responses.Interests;

namespace VelraNo.Application.Contracts.Services;

public interface IInterestsService
{
	Task AddAsync(AddInterestDto addInterestDto);
	Task UpdateAsync(UpdateInterestDto updateInterestDto);
	Task<IEnumerable<GetInterestResponse>> GetAsync(string name);
	Task DeleteAsync(int id);
}
