/*
 * Holds one day's reservation view as a flat object: the day, the shift range, its free times, and
 * one booked slot's patient or guest details and status flags. It has no logic beyond starting
 * FreeTimes empty, so whoever builds it sets every other value.
 */
using System;
using System.Collections.Generic;

namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class GetFreeTimesForReserveTimeDto
    {
        public DayOfWeek DayOfWeek { get; set; }
        /// <summary>
        /// DayOfWeek is stored separately, so nothing keeps it equal to Date.DayOfWeek; a caller
        /// must set both consistently.
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// Both shift range ids are nullable and nothing here requires either one to be set.
        /// </summary>
        public int? CenterDoctorShiftRangeId { get; set; }
        public int? CenterAssistantShiftRangeId { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new instance never holds a null list.
        /// </summary>
        public List<FreeTimeDto> FreeTimes { get; set; } = new();
        public TimeSpan Time { get; set; }
        public bool IsHoliday { get; set; }
        public string Title { get; set; }
        public bool IsReserved { get; set; }
        public bool IsPassedDate { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// Unlike the ids above, this is not nullable and reads 0 when unset.
        /// </summary>
        public int CenterServiceShiftRangeId { get; set; }
        public string Comment { get; set; }
        public string PatientName { get; set; }
        public string PatientMobile { get; set; }
        public int? PatientId { get; set; }
        public Guid? GroupId { get; set; }
        public DateTime? ReceiveTime { get; set; }
        /// <summary>
        /// These nullable flags have three states, so null means not set and differs from false.
        /// </summary>
        public bool? IsSentRequestReceiveMessage { get; set; }
        public bool? IsConfirmSelfReferral { get; set; }
        public bool? IsRequestToPrintSelfReferral { get; set; }
        public string GuestFirstName { get; set; }
        public string GuestLastName { get; set; }
        public string GuestMobile { get; set; }
        public string GuestNationalCode { get; set; }
        public bool? IsImagingDelayed { get; set; }
        public bool IsArrived { get; set; }
        public bool? IsConfirmed { get; set; }
        public bool IsGroupReserveTime { get; set; }
        /// <summary>
        /// The free times of the day.
        /// </summary>
        public IEnumerable<TimeSpan?> Times { get; set; }
    }
}
