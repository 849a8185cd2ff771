/*
 * Shapes an assistant's booking calendar as a list of days, each holding its time slots, together
 * with the day, month and year values the response refers to.
 */
using System;
using System.Collections.Generic;

namespace VelraNo.Application.DTOs.Responses.AssitantReserveTime
{
    public class GetAssistantReserveTimeResponse
    {
        public int AssistantId { get; set; }
        public string AssistantFullName { get; set; }
        public List<AssistantReserveTimeDay> Days { get; set; } = [];
        public int Day { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
    }

    /// <summary>
    /// As a record, two days compare equal by their property values, but the ReserveTimes list is
    /// compared by reference, not by its contents.
    /// </summary>
    public record AssistantReserveTimeDay
    {
        public DateTime DateTime { get; set; }
        /// <summary>
        /// Month, DayOfWeek and Day are display strings, kept beside the DateTime and Date values.
        /// </summary>
        public string Month { get; set; }
        public string DayOfWeek { get; set; }
        public string Day { get; set; }
        public DateTime Date { get; set; }
        public bool IsHoliday { get; set; }
        public List<GetAssistantReserveTimeDetailResponse> ReserveTimes { get; set; } = [];
    }
}
