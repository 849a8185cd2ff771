/*
 * Updates a treatment period and its sessions from one request, inside a single call. First it
 * gives each unplaced session a slot: the first free slot of its doctor or assistant that no other
 * session in the request holds. Next it loads the stored period and clears its temp times. It
 * checks the kept and visited sessions, then merges each sent session into the stored one or adds
 * it as new, pricing services that carry no cost. Finally it maps the rest of the request, saves
 * once and passes the earlier reminder SMS ids on for reminders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Enums;
using VelraNo.Persistence.Extensions;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Configuration;
using VelraNo.Services.Dto.Requests;
using VelraNo.Domain.Entities.Physiotherapy;
using TreatmentPeriodTimeService = VelraNo.Domain.Entities.TreatmentPeriodTimeService;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Application.DTOs.Requests.ReserveTime;


namespace VelraNo.Infrastructure.Services;
public partial class TreatmentPeriodService : ITreatmentPeriodService, IScopedDependency
{
    public async Task UpdateAsync(UpdateTreatmentPeriodDto request)
    {
        // The loop runs over a copy and gives each session a slot. A null request or null session
        // list runs no pass here; the null check further down then rejects a null request.
        foreach (var item in request?.TreatmentPeriodTimes?.ToList() ?? new())
        {
            // A session whose doctor or assistant shift range id is non-null and non-zero counts
            // as already placed and keeps its date and time.
            if ((item.CenterAssistantShiftRangeId != null && item.CenterAssistantShiftRangeId != 0) || (item.CenterDoctorShiftRangeId != null && item.CenterDoctorShiftRangeId != 0))
            {
                continue;
            }
            if (item.DoctorId != null && item.AssistantId != null)
            {
                throw new BadRequestException("فقط یکی از فیلدهای DoctorId یا AssistantId باید ارسال شود.");
            }
            if (item.DoctorId == null && item.AssistantId == null)
            {
                throw new BadRequestException("برای ثبت نوبت باید DoctorId یا AssistantId ارسال شود.");
            }
            if (item.DoctorId != null)
            {
                // This takes the first free time, day by day, that no other session of this doctor
                // already holds. The session gets that day's shift range, date and time.
                var times = await _reserveTimeService.GetDoctorShiftTimesAsync(new() { DoctorId = item.DoctorId.Value }, null, true);
                // Each day is paired with each of its free times in the order returned. Earlier
                // sessions in this loop have already been given their date and time, so later ones
                // skip them. Example: two unplaced sessions for the same doctor take the first
                // free time and then the next one.
                var (firstItem, firstTime) = times.SelectMany(d => d.FreeTimes ?? new(), (d, t) => (d, t))
                    .FirstOrDefault(s => !request.TreatmentPeriodTimes.Any(x => x != item && x.DoctorId == item.DoctorId && x.Date == s.d.Date && x.Time == s.t.Time));
                // When nothing matches, the default tuple holds a null day, and this check catches
                // it.
                if (firstItem == null)
                {
                    throw new BadRequestException($"نوبت آزاد برای پزشک یافت نشد");
                }
                item.CenterDoctorShiftRangeId = firstItem.CenterDoctorShiftRangeId;
                item.Date = firstItem.Date;
                item.Time = firstTime.Time;
                continue;
            }
            if (item.AssistantId != null)
            {
                var times = await _assistantReserveTimeService.GetShiftTimesAsync(new() { AssistantId = item.AssistantId.Value }, null, true);
                // This follows the doctor branch, but uses the assistant's shift times and checks
                // for clashes only among sessions of the same assistant.
                var (firstItem, firstTime) = times.SelectMany(d => d.FreeTimes ?? new(), (d, t) => (d, t))
                    .FirstOrDefault(s => !request.TreatmentPeriodTimes.Any(x => x != item && x.AssistantId == item.AssistantId && x.Date == s.d.Date && x.Time == s.t.Time));
                if (firstItem == null)
                {
                    throw new BadRequestException($"نوبت آزاد برای دستار یافت نشد");
                }
                item.CenterAssistantShiftRangeId = firstItem.CenterAssistantShiftRangeId;
                item.Date = firstItem.Date;
                item.Time = firstTime.Time;
                continue;
            }
        }
        Ensure.ArgumentNotNull(request, nameof(request));
        // The center id limits the lookup of the period below. New sessions later take their
        // clinic and office from it.
        var centerId = _centerService.GetCenterId();

        await ValidateTreatmentPeriod(request);
        // The temp times, sessions and their services are loaded with the period so that the
        // removals and merges below act on tracked rows.
        var entity = await _context.TreatmentPeriods
            .FilterCenter(centerId)
            .Include(x => x.TreatmentPeriodTempTimes)
                .ThenInclude(x => x.TreatmentPeriodTempServices)
                    .ThenInclude(x => x.TreatmentTempServiceBodyOrgans)
            .Include(x => x.TreatmentPeriodTimes)
                .ThenInclude(x => x.TreatmentPeriodTimeServices)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (entity == null)
        {
            throw new BadRequestException($"اطلاعات طول درمان یافت نشد");
        }
        // All three levels of stored temp-time data are marked for deletion: body organs, temp
        // services and temp times.
        _context.TreatmentTempServiceBodyOrgans.RemoveRange(entity.TreatmentPeriodTempTimes.Where(x => x.TreatmentPeriodTempServices != null).SelectMany(x => x.TreatmentPeriodTempServices).Where(x => x.TreatmentTempServiceBodyOrgans != null).SelectMany(x => x.TreatmentTempServiceBodyOrgans));
        _context.TreatmentPeriodTempServices.RemoveRange(entity.TreatmentPeriodTempTimes.Where(x => x.TreatmentPeriodTempServices != null).SelectMany(x => x.TreatmentPeriodTempServices));
        _context.TreatmentPeriodTempTimes.RemoveRange(entity.TreatmentPeriodTempTimes);
        if (entity.TreatmentPeriodTimes != null && entity.TreatmentPeriodTimes.Any(x => x.Visited == true))
        {
            var visitedReservingIds = entity.TreatmentPeriodTimes.Where(x => x.Visited == true).Select(x => x.Id);
            // These are the visited session ids that the request does not send back. Example:
            // visited {3, 7} and request ids {3, 0} give {7}, so the update is rejected.
            var removable = visitedReservingIds
                 .Except(request.TreatmentPeriodTimes?.Select(x => x.Id) ?? []);
            if (removable.Any())
            {
                throw new BadRequestException($"مراحل ارائه شده قابل حذف نمی باشند");
            }
        }
        //------- validation for removable times start

        if (request.TreatmentPeriodTimes?.Any() == true)
        {
            // Request ids above zero name stored sessions that are to be kept; id 0 marks a new
            // session.
            var removableTreatments = request.TreatmentPeriodTimes
            .Where(x => x.Id > 0)
            .Select(x => x.Id)
            .ToList();

            if (removableTreatments.Any())
            {
                var dbReservTimes = entity.TreatmentPeriodTimes?.Select(x => x.Id)
                        .ToList() ?? new List<int>();

                // Every positive id must belong to this period. Example: stored {3, 7} and sent
                // {3, 9} fail and list 9.
                var invalidReserveTimeIds = removableTreatments
                    .Except(dbReservTimes)
                    .ToList();

                if (invalidReserveTimeIds.Any())
                {
                    throw new BadRequestException($"کد های مراحل درمان {String.Join(',', invalidReserveTimeIds)} صحیح نمی باشد");
                }
            }

            (entity.TreatmentPeriodTimes?.Where(x => !removableTreatments.Contains(x.Id))
                    .ToList() ?? new List<DoctorReserveTime>()).ForEach((dbReserveTime) => _context.DoctorReserveTimes.Remove(dbReserveTime));

            // Stored sessions not named in the request were just removed. The copy taken here lets
            // the loop remove items from the request's own list, which leaves nothing of them for
            // the final map at the end.
            var requestReserveTimes = request.TreatmentPeriodTimes.ToList();
            if (requestReserveTimes.Any())
            {

                foreach (var item in requestReserveTimes)
                {

                    // A new session has id 0, matches no stored row and goes to the insert path
                    // below.
                    var dbReserveTime = entity.TreatmentPeriodTimes
                    .FirstOrDefault(r => r.Id == item.Id);
                    if (dbReserveTime != null)
                    {
                        // The request values are mapped onto the tracked entity, so the existing
                        // row is updated rather than replaced.
                        // The map would replace the stored services with copies of the sent ones; they are
                        // merged one by one below instead.
                        var dbServices = dbReserveTime.TreatmentPeriodTimeServices.ToList();
                        _mapper.Map(item, dbReserveTime);
                        dbReserveTime.TreatmentPeriodTimeServices = dbServices;
                        // Services are matched by center service detail id, so duplicate ids in
                        // the request count as one.
                        var requestServiceIds = item.TreatmentPeriodTimeServices
                            .Select(x => x.CenterServiceDetailId)
                            .ToHashSet();
                        // Stored services that the request no longer lists are removed. The ToList
                        // copy lets the collection change during the loop.
                        foreach (var service in dbReserveTime.TreatmentPeriodTimeServices
                        .Where(x => !requestServiceIds.Contains(x.CenterServiceDetailId))
                        .ToList())
                        {
                            dbReserveTime.TreatmentPeriodTimeServices.Remove(service);
                        }
                        foreach (var service in item.TreatmentPeriodTimeServices)
                        {
                            // A service already stored is left as it is, so it keeps its stored
                            // cost. Only new ones are added.
                            var existing = dbReserveTime.TreatmentPeriodTimeServices.FirstOrDefault(x => x.CenterServiceDetailId == service.CenterServiceDetailId);
                            if (existing == null)
                            {
                                var newService = _mapper.Map<TreatmentPeriodTimeService>(service);
                                newService.TreatmentPeriodTimeId = dbReserveTime.Id;
                                // The cost is looked up only when both the session link and the
                                // cost are zero. Any other sent cost is kept as given.
                                if (service.TreatmentPeriodTimeId == 0 && service.ServiceCost == 0)
                                {
                                    var centrServiceDetatil = await _context.CenterServiceDetails.AsNoTracking().FirstOrDefaultAsync(x => x.Id == service.CenterServiceDetailId);
                                    newService.ServiceCost = await _centerServiceDetailService.GetCenterServiceCostAsync(centrServiceDetatil);
                                }

                                dbReserveTime.TreatmentPeriodTimeServices.Add(newService);
                            }
                        }
                       
                        request.TreatmentPeriodTimes?.Remove(item);
                        continue;
                    }
                    // insert time
                    var reserveTime = _mapper.Map<DoctorReserveTime>(item);
                    // As AddAsync does, the session takes clinic, office and patient from the center and request.
                    (reserveTime.ClinicId, reserveTime.OfficeId, reserveTime.PatientId) = (centerId.ClinicId, centerId.OfficeId, request.PatientId);
                    // The map copies the sent services unpriced; the loop below adds them priced.
                    reserveTime.TreatmentPeriodTimeServices.Clear();
                    // A session sent without services gets none.
                    foreach (var service in item.TreatmentPeriodTimeServices ?? new List<TreatmentPeriodTimeServiceDto>())
                    {
                        var newService = _mapper.Map<TreatmentPeriodTimeService>(service);
                        if (service.TreatmentPeriodTimeId == 0 && service.ServiceCost == 0)
                        {
                            var centrServiceDetatil = await _context.CenterServiceDetails.AsNoTracking().FirstOrDefaultAsync(x => x.Id == service.CenterServiceDetailId);
                            newService.ServiceCost = await _centerServiceDetailService.GetCenterServiceCostAsync(centrServiceDetatil);
                        }
                        reserveTime.TreatmentPeriodTimeServices.Add(newService);
                    }
                    // The new session joins the period's collection and is inserted on save.
                    entity.TreatmentPeriodTimes.Add(reserveTime);
                    request.TreatmentPeriodTimes?.Remove(item);
                }
            }
        }
        else
        {
            // A request with no sessions replaces the collection with an empty one. Any visited
            // session would already have failed the check above.
            entity.TreatmentPeriodTimes = new();
        }
        // The sent temp times are checked before the final map.
        await ValidateTempTimeAndServices(request.TreatmentPeriodTempTimes);
        //------- validation for removable times end
        int[]? sendReserveTimeSms = null;
        if (entity.TreatmentPeriodTimes != null)
        {
            // The reminder SMS ids held by the period's sessions are taken before mapping and
            // saving. They are handed to the reminder step after the save.
            sendReserveTimeSms = entity.TreatmentPeriodTimes
            .Where(x => x.ReminderSmsId != null)
           .Select(x => x.ReminderSmsId!.Value)
           .ToArray();
        }
        // The remaining request values are mapped onto the tracked period, and every change made
        // above is written in the single save below.
        _mapper.Map(request, entity);
        _context.TreatmentPeriods.Attach(entity);
        await _context.SaveChangesAsync();
        // Reminders are created after the save, so new sessions already have their stored ids.
        await CreateReminderSmsAsync(entity, sendReserveTimeSms);
    }
}
