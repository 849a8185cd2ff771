/*
 * Declares create, update, list and delete operations for reserve time notes, listed by
 * reserveTimeId and removed by their own id.
 */
using VelraNo.Application.DTOs.Requests.ReserveTimeNote;
using VelraNo.Application.DTOs.Responses.ReserveTimeNote;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IReserveTimeNoteService
{
    /// <summary>
    /// The created note is typed nullable, so callers must handle a null result.
    /// </summary>
    public Task<ReserveTimeNote?> CreateAsync(CreateReserveTimeNoteDto request);
    public Task UpdateAsync(UpdateReserveTimeNoteDto request);
    public Task<IEnumerable<GetReserveTimeNoteResponse>> GetAsync(int reserveTimeId);
    public Task DeleteAsync(int id);
}
