/*
 * Defines a named, center-scoped shift by two enum kinds and a From–UpTo time-of-day window, and
 * collects the receptions and attendances that point at it.
 */
using VelraNo.Shared.AppEnums;
using VelraNo.Domain.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class ShiftTime : BaseCenterEntity
    {

        [MaxLength(100)]
        public string Name { get; set; }
        public ShiftTimeType Type { get; set; }
        public ShiftType TimeType { get; set; }


        /// <summary>
        /// From and UpTo are plain TimeSpans with no ordering check here; a window such as 22:00 to
        /// 06:00 is stored with UpTo below From.
        /// </summary>
        public TimeSpan From { get; set; }
        public TimeSpan UpTo { get; set; }
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool DisplayInReception { get; set; } = true;
        public ICollection<Reception> Receptions { get; set; }

        public ICollection<Attendance> Attendances { get; set; }

    }
}
