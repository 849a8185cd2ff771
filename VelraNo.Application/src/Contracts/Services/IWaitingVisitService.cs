/*
 * Contract for the waiting visit list: read and clear by params, remove one entry or all entries
 * for a reception, add an entry, and check for an existing one; Add takes the entity itself rather
 * than a DTO.
 */
using VelraNo.Application.DTOs.Requests.WaitingVisit;
using VelraNo.Domain.Entities;
using VelraNo.Application.DTOs.Responses.WaitingVisit;

namespace VelraNo.Application.Contracts.Services;

public interface IWaitingVisitService
{
    Task<IEnumerable<WaitingVisitResponse>> GetWaitingVisitAsync(WaitingVisitParams waitingVisitParams);
    Task ClearWaitingVisitAsync(WaitingVisitParams waitingVisitParams);
    Task RemoveFromWaitingVisitAsync(int id);
    Task Add(WaitingVisit request, bool saveNow = true);
    Task<bool> IsExistsAsync(int? doctorId, int patientId, int? assistantId);
    Task RemoveAllByReception(int receptionId);
}
