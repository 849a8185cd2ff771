using System;

namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class FreeTimeDto
    {
        public Guid ShiftId { get; set; }
        public TimeSpan Time { get; set; }

        /// <summary>
        /// Date of the slot; the time of day is kept separately in Time.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// قبلا در این مرکز ویزیت شده است؟
        /// </summary>
        public bool ReservedBefore { get; set; }
    }
}
