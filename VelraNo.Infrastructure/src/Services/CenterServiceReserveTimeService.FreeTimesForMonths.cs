/*
 * Builds a per-day list of bookable time slots for one service detail over the coming months,
 * scoped to the current clinic and office. Shift ranges that offer the service are loaded in date
 * and start-time order. Each range is then cut into slots one service duration apart. Slots that
 * match an existing doctor reservation on the same date and time are kept but flagged as reserved.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Services.Interface;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services;

public partial class CenterServiceReserveTimeService : ICenterServiceReserveTimeService, IScopedDependency
{
    public async Task<List<GetFreeTimesForReserveTimeDto>> GetCenterServiceReserveTimes(GetCenterServiceReserveTimesParams request)
    {
        // ClinicId and OfficeId from here scope both the shift query and the reservation query.
        var centerInfo = _centerInfoService.GetCenterId();
        var toDay = DateTime.Now.Date;
        // The window runs from midnight today through the date ShowMonthCount months ahead, with
        // both ends inclusive.
        var upTo = DateTime.Now.AddMonths(request.ShowMonthCount).Date;
        var query = _db.CenterServiceShiftRanges
            .Where(x =>
                x.CenterServiceShift.Department.ClinicId == centerInfo.ClinicId &&
                x.CenterServiceShift.Department.OfficeId == centerInfo.OfficeId &&
                x.Services.Any(p => p.ServiceDetailId == request.ServiceDetailId));
        // Without a DepartmentId, shifts from every department of the center are included.
        if (request.DepartmentId.HasValue)
            query = query.Where(x => x.CenterServiceShift.DepartmentId == request.DepartmentId);
        var centerServiceShifts = await query
            .Where(x => x.Date.Date >= toDay && x.Date.Date <= upTo)
            .OrderBy(x => x.Date)
            .ThenBy(x => x.StartTime)
            .AsNoTracking()
            .ToListAsync();

        // An empty window is reported as a bad request rather than as an empty list.
        if (!centerServiceShifts.Any()) throw new BadRequestException("زمانی جهت دریافت نوبت یافت نشد");

        var result = new List<GetFreeTimesForReserveTimeDto>();
        var serviceDuration = await GetDurationOfDeliveryInMinutes(request.ServiceDetailId);

        // Reservations for the whole window are loaded once and then matched in memory for each
        // slot.
        var reservedDoctorTimes = await _db.DoctorReserveTimes
            .Where(x =>
                x.ServiceDetailId == request.ServiceDetailId &&
                x.ClinicId == centerInfo.ClinicId &&
                x.OfficeId == centerInfo.OfficeId &&
                x.Date.Date >= toDay.Date &&
                x.Date.Date <= upTo)
            .Select(x => new {
                x.Date,
                x.Time
            })
            .ToListAsync();
        // Several shifts on the same day merge into one entry, and the earlier ordering keeps days
        // and slots sorted.
        foreach (var item in centerServiceShifts.GroupBy(x => x.Date.Date))
        {
            var freeTimes = new List<FreeTimeDto>();
            foreach (var shift in item)
            {
                var endTime = shift.EndTime;
                var currentTime = shift.StartTime;
                // The start time is always emitted, and a slot landing exactly on EndTime is
                // included: 09:00 to 10:00 with 30 minutes gives 09:00, 09:30 and 10:00.
                do
                {
                    var freetTime = new FreeTimeDto()
                    {
                        ShiftId = shift.UniqueId,
                        Time = currentTime
                    };
                    // A match needs the reservation's Date to equal the group date exactly and its
                    // Time to equal the slot time.
                    if (reservedDoctorTimes.Any(x =>
                            x.Date == item.Key.Date &&
                            x.Time == currentTime))
                    {
                        freetTime.ReservedBefore = true;
                    }

                    freeTimes.Add(freetTime);

                    currentTime += TimeSpan.FromMinutes(serviceDuration);
                } while (currentTime <= endTime);
            }
            var newItem = new GetFreeTimesForReserveTimeDto()
            {
                Date = item.Key,
                FreeTimes = freeTimes
            };
            result.Add(newItem);
        }

        return result;
    }
}
