/*
 * Declares add, update, delete and per-center listing of reagents, plus a bool existence check by
 * reagent id.
 */
using VelraNo.Application.DTOs.Requests.Reagent;
using VelraNo.Application.DTOs.Responses.Reagent;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IReagentService
{
    Task<Reagent> AddAsync(AddReagentDto request);

    Task UpdateAsync(UpdateReagentDto request);

    Task<IEnumerable<GetReagentResponse>> GetAsync(BaseCenterDto baseCenterDto);

    Task DeleteAsync(int id);

    Task<bool> IsExistsAsync(int reagentId);
}
