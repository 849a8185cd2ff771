using System;
using System.Collections.Generic;

namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class GetFreeTimesForReserveTimeDto
    {
        public DayOfWeek DayOfWeek { get; set; }
        public DateTime Date { get; set; }
        public int? CenterDoctorShiftRangeId { get; set; }
        public int? CenterAssistantShiftRangeId { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new instance never holds a null list.
        /// </summary>
        public List<FreeTimeDto> FreeTimes { get; set; } = new();
    }
}
