/*
 * Reads and removes waiting-queue entries through the injected EF Core context, with center-scoped
 * lookups narrowed by FilterCenter before their own conditions. Remove only marks an entry as
 * deleted in the context, so it takes effect once the context's changes are saved.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class WaitingVisitRepository : IWaitingVisitRepository
{
    private readonly ApplicationDbContext _context;

    public WaitingVisitRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<List<WaitingVisit>> GetAllNotVisitedByReceptionAsync(List<int> receptionIds) =>
        await _context.WaitingVisits.Where(x => !x.VisitState && receptionIds.Contains(x.ReceptionId)).ToListAsync();

    public async Task<WaitingVisit?> GetOldsQueue(int receptionId, int patientId, BaseCenterDto centerInfo) =>
        await _context.WaitingVisits.FilterCenter(centerInfo)
            .Where(x => !x.VisitState && x.PatientId == patientId && x.ReceptionId == receptionId)
            .FirstOrDefaultAsync();

    public void Remove(WaitingVisit item)
    {
        _context.WaitingVisits.Remove(item);
    }

    public async Task<int?> GetMaxDoctorQueueNumberAsync(int roomId, int doctorId, BaseCenterDto centerInfo) =>
        await _context.WaitingVisits.FilterCenter(centerInfo).Where(x => x.Reception.RoomId == roomId && x.DoctorId == doctorId).MaxAsync(x => (int?)x.QueueNumber);

    public async Task<int?> GetMaxAssistantQueueNumberAsync(int roomId, int assistantId, BaseCenterDto centerInfo) =>
        await _context.WaitingVisits.FilterCenter(centerInfo).Where(x => x.Reception.RoomId == roomId && x.AssistantId == assistantId).MaxAsync(x => (int?)x.QueueNumber);
}
