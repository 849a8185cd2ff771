/*
 * Pairs a weekday and date with an optional shift range id and a nested FreeTimeDto holding shift,
 * time, date and a prior-visit flag.
 */
using System;

namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class GetFreeFirstTimesForReserveTimeDto
    {
        public DayOfWeek DayOfWeek { get; set; }
        public DateTime Date { get; set; }
        public int? CenterDoctorShiftRangeId { get; set; }

        public FreeTimeDto FreeTime { get; set; }
    }
}
