using VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Constants;

namespace VelraNo.Infrastructure.Services;

public partial class ServiceDeviceReserveTimeService
{
    /// <summary>
    /// The first and last day on which the device's pre-schedule takes reservations.
    /// </summary>
    private static (DateTime From, DateTime To) GetAllowedPreReserveDateRange(DateTime fromPreScheduleDate, DateTime toPreScheduleDate)
    {
        return (fromPreScheduleDate.Date, toPreScheduleDate.Date);
    }

    /// <summary>
    /// One entry per day from the input date (not before fromDate) up to toDate. Each day holds a
    /// visit time every spaceTimeBetweenVisits minutes (the device's delivery duration) over the pre-schedule's
    /// hours, or the whole day without a pre-schedule. On the requested date, when its reservations
    /// were read, each reservation is listed at its time and a time keeps its free entry only while
    /// it holds fewer reservations than maxConcurrentCapacity (at least one).
    /// </summary>
    private Task<List<ServiceDeviceReserveTimeDay>> GetDays(DateTime fromDate, DateTime toDate, DateTime inputDate,
        VisitIntervalType visitIntervalType, int visitCountPerInterval, int maxConcurrentCapacity,
        DateTime fromPreScheduleDate, DateTime toPreScheduleDate, int spaceTimeBetweenVisits, DateTime date,
        bool isAllDayReserved, List<ServiceDeviceReserveTimeDetailResponse> reservedTimes, bool hasPreSchedule,
        int? serviceDeviceShiftRangeId)
    {
        var step = spaceTimeBetweenVisits > 0 ? spaceTimeBetweenVisits : 10;
        var spaces = hasPreSchedule
            ? toPreScheduleDate.TimeOfDay.GetTotalSpacesInDay(fromPreScheduleDate.TimeOfDay, step)
            : TimeConfiguration.GetDayTimeInterval().Subtract(TimeSpan.FromMinutes(1)).GetTotalSpacesInDay(step);
        var days = new List<ServiceDeviceReserveTimeDay>();
        for (var day = inputDate.Date < fromDate ? fromDate : inputDate.Date; day <= toDate; day = day.AddDays(1))
        {
            var item = new ServiceDeviceReserveTimeDay { DateTime = day };
            foreach (var time in spaces.Select(x => TimeSpan.FromMinutes(x)))
            {
                var reserved = isAllDayReserved && day == date.Date ? reservedTimes.Where(x => x.Time == time).ToList() : [];
                item.ReserveTimes.AddRange(reserved);
                if (reserved.Count < Math.Max(maxConcurrentCapacity, 1))
                    item.ReserveTimes.Add(new ServiceDeviceReserveTimeDetailResponse
                    {
                        Time = time, QueueDate = day, VisitTime = step, ServiceDeviceShiftRangeId = serviceDeviceShiftRangeId
                    });
            }
            days.Add(item);
        }
        return Task.FromResult(days);
    }
}
