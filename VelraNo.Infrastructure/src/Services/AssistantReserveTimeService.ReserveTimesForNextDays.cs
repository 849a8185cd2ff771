/*
 * Builds an assistant's schedule for one department. It confirms the assistant belongs to the
 * department, finds the assistant's shift range on the requested date, then adds up to 21 later
 * ranges and groups them by date. For each of the first NextDays dates it steps through every
 * shift range in increments of the assistant's visit time, making one slot per step and filling
 * slots that match a booked doctor reserve time. Booked entries are then deduplicated by Id, and
 * each day's slots are sorted by time.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Infrastructure;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Responses.AssitantReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence;
using VelraNo.Persistence.DbContexts;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantReserveTimeService(
    IAppDbContext appDbContext,
    IMapper mapper,
    IActiveUserService activeUserService) : IAssistantReserveTimeService, IScopedDependency
{
    /// <summary>
    /// دریافت نوبت های دستیار
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    /// <exception cref="BadRequestException"></exception>
    public async Task<GetAssistantReserveTimeResponse> GetAssistantReserveTime(
        GetAssistantReserveTimeParams request)
    {
        // Requires a non-null request; every later query reads its AssistantId, DepartmentId,
        // InputDate or NextDays.
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = activeUserService.GetCenterId();
        var assistantId = request.AssistantId;

        // Only the full name is projected. A null result means the assistant is not linked to this
        // department, which is rejected below.
        var assistant = await appDbContext.AssistantDepartments
            .Where(x =>
                x.AssistantId == assistantId &&
                x.DepartmentId == request.DepartmentId)
            .Select(x => new { FullName = x.Assistant.FirstName + " " + x.Assistant.LastName })
            .FirstOrDefaultAsync();

        if (assistant is null)
        {
            throw new BadRequestException($"اطلاعات دستیار  با کد {assistantId} در این بخش یافت نشد");
        }

        var res = new GetAssistantReserveTimeResponse()
        {
            AssistantId = assistantId,
            AssistantFullName = assistant.FullName
        };

        // The requested date must have a shift range in the department that lists this assistant.
        // It becomes the anchor for the range search below, and without it the method throws.
        var shiftDayRange = await appDbContext.CenterAssistantShiftRanges
            .Include(x => x.Persons)
            .AsTracking()
            .OrderBy(x => x.Date)
            .Where(x => x.Date.Date == request.InputDate &&
                        x.CenterAssistantShift.DepartmentId == request.DepartmentId &&
                        x.Persons.Any(p => p.AssistantId ==
                                           assistantId))
            .FirstOrDefaultAsync();

        if (shiftDayRange is null)
        {
            throw new BadRequestException("در بازه زمانی انتخاب شده شیفتی تعریف نشده است");
        }

        // A zero or negative NextDays is treated as one day.
        var nextDays = request.NextDays <= 0 ? 1 : request.NextDays;
        // Ranges on or after the anchor's Date are fetched, excluding the anchor itself by Id, so
        // other ranges on the same date are included. Take(21) caps the list, so at most 22 ranges
        // and therefore at most 22 days are returned, whatever NextDays is.
        var assistantShiftRanges = await appDbContext.CenterAssistantShiftRanges
            .Include(x => x.Persons)
            .AsTracking()
            .OrderBy(x => x.Date)
            .Where(x => x.Date >= shiftDayRange.Date &&
                        x.Id != shiftDayRange.Id &&
                        x.CenterAssistantShift.DepartmentId == request.DepartmentId &&
                        x.Persons.Any(p => p.AssistantId ==
                                           assistantId))
            .Take(21)
            .ToListAsync();

        // The anchor is put first so its date forms the first group, ahead of the ordered later
        // ranges.
        assistantShiftRanges.Insert(0, shiftDayRange);

        // Grouping uses the full Date value, and groups keep list order, so each group holds every
        // shift range for one date.
        var group = assistantShiftRanges.GroupBy(x => x.Date).ToList();

        var result = new List<AssistantReserveTimeDay>();
        foreach (var day in group.Take(nextDays))
        {
            var reserveTimes = new List<GetAssistantReserveTimeDetailResponse>();
            // Booked reserve times for this assistant, restricted to the active center, are loaded
            // once per day. They are matched to slots only by Time.
            var doctorReserveTimes = await appDbContext.DoctorReserveTimes
                .FilterCenter(centerInfo)
                .Include(x => x.Receptions)
                .Include(x => x.Patient).ThenInclude(x => x.User)
                .Include(x => x.Creator)
                .Where(x =>
                    x.AssistantId == request.AssistantId &&
                    x.Date.Date == day.Key.Date)
                .AsNoTracking()
                .ToListAsync();
           
            // The visit time sets the step between slots in minutes.
            var VisitTime = await GetAssistantVisitTime((int)request.AssistantId); 

            var dayReserve = new AssistantReserveTimeDay();
            dayReserve.DateTime = day.Key.Date;
            foreach (var item in day)
            {
                var time = item.StartTime;

                var index = 1;

                // The end time is inclusive: 08:00–09:00 with a 20-minute visit gives slots at
                // 08:00, 08:20, 08:40 and 09:00. The index caps each range at 999 slots.
                while (time <= item.EndTime && index < 1000)
                {
                    // Each step starts with one empty slot, which the first matching booking
                    // fills.
                    var times = new List<GetAssistantReserveTimeDetailResponse>();
                    times.Add(new GetAssistantReserveTimeDetailResponse
                    {
                        AssistantId = request.AssistantId,
                                    VisitTime = VisitTime,
                        Time = time,
                        CenterAssistantShiftRangeId = item.Id,
                        QueueDate = day.Key.Date
                    });

                    foreach (var queue in doctorReserveTimes)
                    {
                        if (queue.Time == time)
                        {
                            // The first booking at this time fills the existing slot, because
                            // SingleOrDefault returns it when the list has one element. Each
                            // further booking at the same time gets a new entry that is appended.
                            // For example, two bookings at 10:00 give two entries for that slot.
                            var hasTime = times.Any(x => x.Id.HasValue);
                            var data = hasTime ? new GetAssistantReserveTimeDetailResponse()
                            {
                                AssistantId = request.AssistantId,
                                VisitTime = VisitTime,
                                Time = time,
                                CenterAssistantShiftRangeId = item.Id
                            } : times.SingleOrDefault();

                            // The data is never null here: either a new object was built, or the
                            // list's single slot was returned.
                            data!.CreatorFullName = queue.Creator?.GetFullName();
                            data.Id = queue.Id;
                            data.PatientId = queue.PatientId;
                            data.PatientFullName = $"{queue.Patient?.User?.FirstName} {queue.Patient?.User?.LastName}";
                            data.IsSmsSend = queue.SendSms ?? false;
                            data.QueueId = queue.Id;
                            data.QueueDate = queue.Date;
                            data.HaveReception = queue.Receptions.Any();
                            data.IsVisited = queue.Receptions.Any(x => x.IsVisited);
                            data.GuestFirstName = queue.GuestFirstName;
                            data.GuestLastName = queue.GuestLastName;
                            data.GuestMobile = queue.GuestMobile;
                            data.GuestNationalCode = queue.GuestNationalCode;
                            data.PatientMobile = queue?.Patient?.SmsPhone;
                            data.PatientNationalCode = queue?.Patient?.User?.NationalCode;
                            data.IsConfirmed = queue.IsConfirmed;
                            data.Comment = queue.Comment;

                            // For a booked patient, the custom id is looked up per booking, scoped
                            // to the active center's office and clinic.
                            if (queue.PatientId != null)
                            {
                                data.PatientCustomId = (await appDbContext.CustomPatientIds
                                    .FirstOrDefaultAsync(x => x.PatientId == queue.PatientId &&
                                                              x.OfficeId == centerInfo.OfficeId &&
                                                              x.ClinicId ==
                                                              centerInfo.ClinicId))?.CustomId;
                            }

                            if (hasTime)
                            {
                                times.Add(data);
                            }
                        }
                    }

                    reserveTimes.AddRange(times);

                    // Advances to the next slot by the visit time.
                    time = time.Add(new TimeSpan(0, VisitTime, 0));

                    index++;
                }

                dayReserve.ReserveTimes.AddRange(reserveTimes);
                // The buffer is emptied so the next shift range starts fresh.
                reserveTimes.Clear();
            }

            // A booking whose time falls in more than one range on the same day produces one entry
            // per range. DistinctBy keeps only the first entry per Id.
            var queues = dayReserve.ReserveTimes.Where(x => x.Id != null)
                .DistinctBy(x => x.Id).ToList();
            // All booked entries are removed and then re-added from the deduplicated list.
            dayReserve.ReserveTimes.RemoveAll(x => x.Id != null);

            dayReserve.ReserveTimes.AddRange(queues);

            // The sort by Time is stable, so entries with equal times keep their current relative
            // order.
            dayReserve.ReserveTimes = dayReserve.ReserveTimes.OrderBy(x => x.Time).ToList();

            result.Add(dayReserve);
        }

        // The days list follows the date grouping order, starting with the requested date.
        res.Days = result;

        return res;
    }
}
