/*
 * Reads treatment periods for the current center and updates one scheduled time record. GetAsync
 * scopes the query to the center, eagerly loads each period's temporary and final times with their
 * services, service details, body organs, doctors with users, and assistants, and optionally
 * narrows it to one patient. The result is then mapped to response DTOs.
 * UpdateTreatmentPeriodTimeAsync looks up a record by Id within the same center, copies the DTO
 * onto it through the mapper and saves.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Application.DTOs.Responses.TreatmentPeriod;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class TreatmentPeriodService : ITreatmentPeriodService, IScopedDependency {

    public async Task<IEnumerable<GetTreatmentPeriodResponse>> GetAsync(GetTreatmentPeriodParameters getTreatmentPeriodParameters) {
        Ensure.ArgumentNotNull(getTreatmentPeriodParameters, nameof(getTreatmentPeriodParameters));
        var center = _centerService.GetCenterId();

        // Each Include restarts at the root so that one more ThenInclude branch can be added.
        // Repeating a navigation this way does not load it twice. AsSplitQuery runs the collection
        // loads as separate SQL queries instead of one large join. AsNoTracking keeps the
        // read-only results out of the change tracker.
        var query = _context.TreatmentPeriods
                              .AsNoTracking()
                              .FilterCenter(center)
                              .Include(x => x.TreatmentPeriodTempTimes)
                              .ThenInclude(x => x.TreatmentPeriodTempServices)
                              .ThenInclude(x => x.CenterServiceDetail)
                              .ThenInclude(x => x.ServiceDetail)
                              .Include(x => x.TreatmentPeriodTimes)
                              .ThenInclude(x => x.TreatmentPeriodTimeServices)
                              .ThenInclude(x => x.CenterServiceDetail)
                              .ThenInclude(x => x.ServiceDetail)
                              .Include(x => x.TreatmentPeriodTimes)
                              .ThenInclude(x => x.TreatmentPeriodTimeServices)
                              .ThenInclude(x => x.TreatmentServiceBodyOrgans)
                              .ThenInclude(x => x.BodyOrgan)

                              .Include(x => x.TreatmentPeriodTempTimes)
                              .ThenInclude(x => x.TreatmentPeriodTempServices)
                              .ThenInclude(x => x.TreatmentTempServiceBodyOrgans)
                              .ThenInclude(x => x.BodyOrgan)

                              .Include(x => x.TreatmentPeriodTempTimes)
                              .ThenInclude(x => x.Doctor)
                              .ThenInclude(x => x.User)
                              .Include(x => x.TreatmentPeriodTimes)
                              .ThenInclude(x => x.Doctor)
                              .ThenInclude(x => x.User)
                              .Include(x => x.TreatmentPeriodTimes)
                              .ThenInclude(x => x.Assistant)
                              .Include(x => x.TreatmentPeriodTempTimes)
                              .ThenInclude(x => x.Assistant)
                              .AsSplitQuery();

        // The patient filter is added to the query before it runs, so everything still executes
        // once at ToListAsync. A null PatientId returns every period in the center.
        if (getTreatmentPeriodParameters.PatientId != null) {
            query = query.Where(x => x.PatientId == getTreatmentPeriodParameters.PatientId);
        }

        return _mapper.Map<IEnumerable<GetTreatmentPeriodResponse>>(await query.ToListAsync());
    }

    public async Task UpdateTreatmentPeriodTimeAsync(UpdateTreatmentPeriodTimesDto updateTreatmentPeriodDto) {
        Ensure.ArgumentNotNull(updateTreatmentPeriodDto, nameof(updateTreatmentPeriodDto));
        var center = _centerService.GetCenterId();

        // The center filter makes a record from another center look absent. Such an Id gets the
        // same BadRequestException as one that does not exist.
        var treatmentPeriod = await _context.DoctorReserveTimes.FilterCenter(center).FirstOrDefaultAsync(x => x.Id == updateTreatmentPeriodDto.Id);
        if (treatmentPeriod == null) {
            throw new BadRequestException("اطلاعات طول درمان یافت نشد");
        }

        // Mapping into the tracked instance lets the change tracker see the altered properties,
        // which SaveChangesAsync then writes.
        _mapper.Map(updateTreatmentPeriodDto, treatmentPeriod);

        await _context.SaveChangesAsync();
    }
}
