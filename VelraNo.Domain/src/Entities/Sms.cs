/*
 * Records one sent SMS: receiver, text, send time, pattern type and success flag, plus an optional
 * ScheduledSmsId that is a bare integer with no navigation property.
 */
using VelraNo.Shared.AppEnums;
using VelraNo.Domain.Common;
using System;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class Sms : BaseCenterEntity
    {

        [MaxLength(500)] public string Receiver { get; set; }
        [MaxLength(200)] public string Text { get; set; }
        public DateTime SendDate { get; set; }
        public SmsPatternType Type { get; set; }
        public int? ScheduledSmsId { get; set; }
        public bool IsSuccess { get; set; }

    }
}
