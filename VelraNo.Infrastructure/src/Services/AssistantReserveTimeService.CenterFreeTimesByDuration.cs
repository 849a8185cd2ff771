/*
 * Builds the free appointment slots for one assistant on one date. Shift ranges are loaded and
 * filtered to the request's weekday, then each range is cut into back-to-back slots of the service
 * length. Duplicate start times are dropped, and any slot whose start falls inside an existing
 * reservation (padded by the T15 duration) is removed.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantReserveTimeService : IAssistantReserveTimeService, IScopedDependency
{
    public async Task<List<GetFreeTimesForReserveTimeDto>> GetCenterFreeTimes(GetCenterFreeTimesParams request, BaseCenterDto centerInfo, bool throwIfNotFound = false)
    {
        // ServiceDurationTime and, further down, ServiceId are read with .Value, so a null in
        // either throws InvalidOperationException.
        var shifts = await this.GetShiftRanges(request.CenterId, request.ServiceDurationTime.Value.Ticks, request.ReserveDate, request.AssitantUserId, throwIfNotFound);

        // Sunday is DayOfWeek 0 and is mapped to 7, so shift days are matched on a 1–7 scale.
        var dayShifts = shifts.Where(x => x.Day == ((int)request.DayOfWeek == 0 ? 7 : (int)request.DayOfWeek));
        if (!dayShifts.Any())
            return new List<GetFreeTimesForReserveTimeDto>();

        var t15sec = new TimeSpan(0, 0, (int)ServiceDurationTimes.T15);

        var reserveTimes = await this.GetReserveTimesForAssistant(request.ReserveDate.Date, request.AssitantUserId);

        // Ranges from several shifts can yield the same start time; DistinctBy keeps only the
        // first slot for each Time.
        var returnValue = dayShifts.SelectMany(shift => shift.TimeRanges.Select(timeRange =>
        {
            var serviceDuration = request.ServiceDurationTime.Value.TotalSeconds;

            var shiftRangeTimeSpan = timeRange.EndTime - timeRange.StartTime;
            // The T15 padding is added to the range length, so the last slot may end up to that
            // much after EndTime.
            shiftRangeTimeSpan = shiftRangeTimeSpan.Add(t15sec);

            long remainder = 0;
            // Integer division drops any partial slot. For example, 3600 seconds of range and a
            // 1800-second service give 2 slots, plus one more once the padding reaches 1800
            // seconds. A zero duration throws DivideByZeroException.
            var howManyReserveCanBeFit = (int)Math.DivRem((long)shiftRangeTimeSpan.TotalSeconds, (long)serviceDuration, out remainder);

            var newReserveTimes = new List<GetFreeTimesForReserveTimeDto>();
            for (int i = 0; i < howManyReserveCanBeFit; i++)
            {
                var startTime = timeRange.StartTime.Add(new TimeSpan(0, 0, (int)(i * serviceDuration)));

                var hourMinuteSecond = TimeSpan.Parse(startTime.ToString());
                var time = request.ReserveDate.Date.AddTicks(shift.Date.AddTicks(hourMinuteSecond.Ticks).Ticks);
                newReserveTimes.Add(new GetFreeTimesForReserveTimeDto
                {
                    Time = time,
                    EndTime = time.Add(request.ServiceDurationTime.Value),
                    ServiceDurationTime = this.TimeSpanToServiceDurationTimes(request.ServiceDurationTime.Value),
                    ServiceId = request.ServiceId.Value,
                    AssitantUserId = request.AssitantUserId,
                    AssitantUserCdtId = request.AssitantUserCdtId
                });
            }

            return newReserveTimes;
        }).SelectMany(x => x))
            .DistinctBy(x => x.Time)
            .ToList();

        returnValue = returnValue.Where(reserveVarand =>
        {
            // Only the slot's start is tested, against each reservation's start through its end
            // plus the T15 padding.
            var reserveOverLapping = reserveTimes.Where(x => reserveVarand.Time.Isin(x.Item1, x.Item2.Add(t15sec))).ToList();
            return !reserveOverLapping.Any();
        }).ToList();

        return returnValue;
    }
}
