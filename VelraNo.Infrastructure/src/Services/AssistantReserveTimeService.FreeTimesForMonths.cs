/*
 * Builds, per day, the appointment slots that an assistant's shift ranges offer in one center, and
 * marks the slots already booked. Shift ranges for the center and assistant are filtered by
 * department and by either a single date or today through ShowMonthCount months ahead, then
 * ordered by date and start time. Booked times for the same window are loaded once. Each range is
 * then cut into steps of the assistant's visit length, and each step is checked against that list.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantReserveTimeService : IAssistantReserveTimeService, IScopedDependency
{
    public async Task<List<GetFreeTimesForReserveTimeDto>>
        GetCenterAssistantFreeReserveTimes(GetCenterFreeTimesParams request,
            bool throwIfNotFound = false, BaseCenterDto centerInfo = null!)
    {
        // The center comes from centerService only when the caller passes none.
        centerInfo ??= centerService.GetCenterId();

        var toDay = DateTime.Now.Date;
        // Example: ShowMonthCount 2 on 10 March gives 10 May, and both bounds are dates without a
        // time part.
        var upTo = DateTime.Now.AddMonths(request.ShowMonthCount).Date;

        IQueryable<CenterAssistantShiftRange> query =
            context.CenterAssistantShiftRanges
                .Where(x => x.CenterAssistantShift.Department.ClinicId == centerInfo.ClinicId &&
                            x.CenterAssistantShift.Department.OfficeId == centerInfo.OfficeId &&
                            x.Persons.Any(p => p.AssistantId == request.AssistantId));

        if (request.DepartmentId != null)
            query = query.Where(x => x.CenterAssistantShift.DepartmentId == request.DepartmentId);

        if (request.Date != null)
            query = query.Where(x => x.Date.Date == request.Date!.Value.Date);
        else
            query = query.Where(x => x.Date.Date >= toDay && x.Date.Date <= upTo);


        // This ordering keeps the days, and the slots within each day, in ascending order in the
        // result.
        var dateRanges = await query
            .AsNoTracking()
            .OrderBy(x => x.Date)
            .ThenBy(x => x.StartTime)
            .ToListAsync();

        if (dateRanges.Count == 0)
        {
            // An empty match throws BadRequestException only when the caller asks for it;
            // otherwise the caller gets an empty list.
            if (throwIfNotFound)
                throw new BadRequestException("زمانی جهت دریافت نوبت یافت نشد");
            return [];
        }

        var returnListDto = new List<GetFreeTimesForReserveTimeDto>();

        var visitTime = await GetAssistantVisitTime(request.AssistantId);

        // نوبت‌های تخصیص‌یافته
        var reservedFrom = request.Date?.Date ?? toDay;
        // The booked-time window matches the shift filter, so only bookings that could fall on a
        // listed day are loaded.
        var reservedTo = request.Date?.Date ?? upTo;
        var reserved = await context.DoctorReserveTimes
            .Where(x => x.AssistantId == request.AssistantId &&
                        x.ClinicId == centerInfo.ClinicId &&
                        x.OfficeId == centerInfo.OfficeId &&
                        x.Date.Date >= reservedFrom &&
                        x.Date.Date <= reservedTo)
            .Select(x => new {x.Date, x.Time})
            .ToListAsync();

        foreach (var item in dateRanges.GroupBy(x => x.Date.Date))
        {
            var listTime = new List<FreeTimeDto>();

            foreach (var range in item)
            {
                var endTime = range.EndTime;
                var currentTime = range.StartTime;

                // The end time is inclusive and the do-while always emits at least one slot:
                // 09:00–10:00 with a 20-minute visit gives 09:00, 09:20, 09:40 and 10:00.
                do
                {
                    var dto = new FreeTimeDto
                    {
                        ShiftId = range.UniqueId,
                        Time = currentTime
                    };

                    // A booked slot stays in the list and is flagged rather than removed.
                    if (reserved.Any(x => x.Date == item.Key.Date && x.Time == currentTime))
                        dto.ReservedBefore = true;

                    listTime.Add(dto);
                    currentTime = currentTime.Add(TimeSpan.FromMinutes(visitTime));
                } while (currentTime <= endTime);
            }

            var getFreeTimesDto = new GetFreeTimesForReserveTimeDto
            {
                DayOfWeek = item.Key.DayOfWeek,
                Date = item.Key,
                FreeTimes = listTime,
                CenterAssistantShiftRangeId = item.FirstOrDefault()?.Id
            };
            returnListDto.Add(getFreeTimesDto);
        }

        return returnListDto;
    }
}
