/*
 * Manages waiting visits: lists unvisited ones for receptions, fetches a patient's previous queue
 * entry, removes entries, and reads the highest doctor or assistant queue number per room.
 */
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IWaitingVisitRepository
{
    Task<List<WaitingVisit>> GetAllNotVisitedByReceptionAsync(List<int> receptionIds);
    Task<WaitingVisit> GetOldsQueue(int receptionId, int patientId, BaseCenterDto centerInfo);
    void Remove(WaitingVisit item);
    /// <summary>
    /// The result is nullable, so callers must handle the case where no number is returned.
    /// </summary>
    Task<int?> GetMaxDoctorQueueNumberAsync(int roomId, int doctorId, BaseCenterDto centerInfo);
    Task<int?> GetMaxAssistantQueueNumberAsync(int roomId, int assistantId, BaseCenterDto centerInfo);
}
