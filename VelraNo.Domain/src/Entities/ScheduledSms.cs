/*
 * Holds the settings of a center-scoped SMS schedule: a date window, a batch size, an hourly
 * interval, and its on/off state.
 */
using VelraNo.Shared.AppEnums;
using VelraNo.Domain.Common;
using System;

namespace VelraNo.Domain.Entities
{
    public class ScheduledSms : BaseCenterEntity
    {

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int NumberCountInOneTime { get; set; } // تعداد پیامک ارسالی در یک دوره
        public int IntervalInHour { get; set; } // فاصله زمانی ارسال هر دوره

        public bool IsActive { get; set; }
        /// <summary>
        /// Status starts at Stop on every new instance and is stored apart from IsActive, so the
        /// two values can differ.
        /// </summary>
        public ScheduledSmsStatus Status { get; set; } = ScheduledSmsStatus.Stop;
        public bool IsNotifyMebershipSms { get; set; } = false;
    }
}
