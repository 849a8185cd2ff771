using VelraNo.Application.DTOs.Requests.ReserveTime;

namespace VelraNo.Infrastructure.Services;

public partial class CenterServiceReserveTimeService
{
    /// <summary>
    /// Slot starts from <paramref name="from"/> up to and including <paramref name="to"/>, one visit
    /// length apart; each start is listed once per place of capacity, and on today starts already
    /// past are left out.
    /// </summary>
    private static List<FreeTimeDto> GenerateReserveTimes(TimeSpan from, TimeSpan to, int visitTimeInMinutes,
        int capacity, bool isToday)
    {
        var times = new List<FreeTimeDto>();
        if (visitTimeInMinutes <= 0)
            return times;

        for (var time = from; time <= to; time = time.Add(TimeSpan.FromMinutes(visitTimeInMinutes)))
        {
            if (isToday && time < DateTime.Now.TimeOfDay)
                continue;
            for (var i = 0; i < capacity; i++)
                times.Add(new FreeTimeDto { Time = time });
        }

        return times;
    }
}
