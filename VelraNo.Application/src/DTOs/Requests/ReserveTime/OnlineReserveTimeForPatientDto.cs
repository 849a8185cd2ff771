using VelraNo.Shared.AppEnums;
using System;

namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    /// <summary>
    /// Carries one requested time and date, unlike ReserveTimeDto, which takes an array of
    /// RequestTimes.
    /// </summary>
    public class OnlineReserveTimeForPatientDto
    {
        /// <summary>
        /// پزشک انتخاب شده به جای بیمار
        /// </summary>
        public int DoctorId { get; set; }

        public int ShiftId { get; set; }

        public int CenterId { get; set; }

        public CenterType CenterType { get; set; }

        /// <summary>
        /// زمان درخواست شده برای ویزیت
        /// </summary>
        public TimeSpan RequestTime { get; set; }

        /// <summary>
        /// تاریخ درخواست ویزیت
        /// </summary>
        public DateTime RequestDate { get; set; }
    }
}
