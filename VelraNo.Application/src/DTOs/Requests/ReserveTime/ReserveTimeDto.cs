/*
 * Booking request for one or more time slots on a single date, tied to a doctor and department,
 * with a nullable patient id alongside guest name, mobile and national code fields.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class ReserveTimeDto
    {
        /// <summary>
        /// پزشک انتخاب شده به جای بیمار
        /// </summary>
        public int DoctorId { get; set; }

        public int? PatientId { get; set; }
        public int? ShiftId { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Required rejects a null array but not an empty one.
        /// </summary>
        [Required]
        public TimeSpan[] RequestTimes { get; set; }

        public DateTime RequestDate { get; set; }

        /// <summary>
        /// JsonIgnore stops Newtonsoft from reading or writing this flag, so it stays false unless
        /// server code sets it.
        /// </summary>
        [JsonIgnore]
        public bool InternalRequest { get; set; }

        public string GuestFirstName { get; set; }

        public string GuestLastName { get; set; }

        public string GuestMobile { get; set; }

        public string GuestNationalCode { get; set; }

        public int? TreatmentPeriodId { get; set; }

        public int? CenterDoctorShiftRangeId { get; set; }

        [Required]
        public int DepartmentId { get; set; }

        /// <summary>
        /// This CenterId is a string, while ValidateReserveTimeDto uses an integer CenterId.
        /// </summary>
        public string CenterId { get; set; }
    }
}
