/*
 * Reads doctor reservation time rows through EF Core. GetById loads one row by key.
 * GetTreatmentPeriodTimes returns only the ids of a patient's reservations in one treatment
 * period, narrowed first by FilterCenter using the center info.
 */
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Persistence.Repository;

public class DoctorReserveTimeRepository : IDoctorReserveTimeRepository
{
    private readonly ApplicationDbContext _context;

    public DoctorReserveTimeRepository(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<DoctorReserveTime> GetById(int id)
    {
        // FirstOrDefaultAsync yields null when no row has this id.
        var item = await _context.DoctorReserveTimes.FirstOrDefaultAsync(x => x.Id == id);
        return item;
    }

    public async Task<List<int>> GetTreatmentPeriodTimes(int patientId,int treatmentPeriodId, BaseCenterDto centerInfo)
    {
        // The result is an empty list when the patient has no matching reservations in the given
        // period.
        var listIds = await _context.DoctorReserveTimes
            .FilterCenter(centerInfo)
            .Where(x=>x.PatientId == patientId && x.TreatmentPeriodId != null && x.TreatmentPeriodId == treatmentPeriodId)
            .Select(x => x.Id).ToListAsync();
        return listIds;
    }
}
