/*
 * Builds a day-by-day list of bookable time slots for one doctor at one center from stored shift
 * ranges. The ranges are filtered by center, doctor, optional department and date window, then
 * ordered and grouped by day. Each range is cut into slots spaced by the doctor's visit length. A
 * slot is flagged when an existing reservation has the same date and time, and reserved slots stay
 * in the list rather than being removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.JavaScript;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class ReserveTimeService : IReserveTimeService, IScopedDependency
{
    /// <summary>
    /// When centerInfo is null, the center comes from _centerService. When throwIfNotFound is
    /// false, an empty list is returned instead of the exception if no range matches.
    /// </summary>
    public async Task<List<GetFreeTimesForReserveTimeDto>> GetDoctorShiftTimesAsync(GetCenterFreeTimesParams request, BaseCenterDto? centerInfo = null, bool throwIfNotFound = true)
    {
        if (centerInfo == null)
        {
            centerInfo = _centerService.GetCenterId();
        }
        var toDay = DateTime.Now.Date;
        // upTo is ShowMonthCount months from now, date part only, so ShowMonthCount 1 makes the
        // same day next month the last included date.
        var upTo = DateTime.Now.AddMonths(request.ShowMonthCount).Date;
        var currentTime = DateTime.Now.TimeOfDay;
        
        var query = _context.CenterDoctorShiftRanges
            .Where(x =>
                x.CenterDoctorShift.Department.ClinicId == centerInfo.ClinicId &&
                x.CenterDoctorShift.Department.OfficeId == centerInfo.OfficeId &&
                x.Persons.Any(p => p.DoctorId == request.DoctorId));

        if (request.DepartmentId != null)
            query = query.Where(x =>
                x.CenterDoctorShift.DepartmentId == request.DepartmentId);

        if (request.Date != null)
        {
            var requestDate = request.Date.Value.Date;
            query = query.Where(x=>x.Date.Date == requestDate);
            // For today, ranges that start before the current time of day are dropped.
            if (requestDate == toDay)
                query = query.Where(x => x.StartTime >= currentTime);
        }
        else
        {
            // Dates after today through upTo pass the second clause regardless of start time, so
            // earlier slots of today are dropped by this branch.
            query = query.Where(x =>
                (x.Date.Date == toDay && x.StartTime >= currentTime) ||
                x.Date.Date > toDay && x.Date.Date <= upTo);
        }


        // Ordering by date, then start time, puts each day's groups and slots in chronological
        // order and makes the first range of each day the earliest one.
        var shifts = await query.OrderBy(x => x.Date).ThenBy(x => x.StartTime)
            .AsNoTracking().ToListAsync();

        if (shifts.Count == 0)
        {
            if (throwIfNotFound)
                throw new BadRequestException("زمانی جهت دریافت نوبت یافت نشد");

            return new List<GetFreeTimesForReserveTimeDto>();
        }

        var waitingList = new List<GetFreeTimesForReserveTimeDto>();

        var visitTime = await GetDoctorVisitTime(request.DoctorId);

        // Reservations are loaded once for the whole window and then matched against each slot in
        // memory.
        var reserves = await _context.DoctorReserveTimes.Where(x =>
                x.DoctorId == request.DoctorId &&
                x.ClinicId == centerInfo.ClinicId &&
                x.OfficeId == centerInfo.OfficeId &&
                x.Date.Date <= upTo)
            .Select(x => new { Date = x.Date.Date, Time = x.Time }).ToListAsync();

        foreach (var item in shifts.GroupBy(x => x.Date.Date))
        {
            var temp = new List<FreeTimeDto>();
            foreach (var shift in item)
            {
                var startTime = shift.StartTime;
                var endTime = shift.EndTime;
                var currentDate = shift.Date;

                // The do-while always emits at least the start slot, and it includes the end time
                // when that time falls on a step: with a 15-minute visit and a 09:00–10:00 range,
                // the slots are 09:00, 09:15, 09:30, 09:45 and 10:00.
                do
                {
                    var tempTime = new FreeTimeDto
                        { ShiftId = shift.UniqueId, Time = startTime, Date = currentDate };
                    var reserve = reserves.Any(x => x.Date == item.Key.Date && x.Time == startTime);

                    if (reserve)
                    {
                        tempTime.ReservedBefore = true;
                    }

                    // add to temp
                    temp.Add(tempTime);

                    startTime = startTime.Add(TimeSpan.FromMinutes(visitTime));
                } while (startTime <= endTime);
            }

            var temp2 = new GetFreeTimesForReserveTimeDto
            {
                DayOfWeek = item.Key.DayOfWeek,
                Date = item.Key,
                FreeTimes = temp,
                CenterDoctorShiftRangeId = item.FirstOrDefault()?.Id
            };
            waitingList.Add(temp2);
        }

        return waitingList;
    }
}
