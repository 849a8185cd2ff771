/*
 * Describes one time slot in an assistant's booking calendar, with its booking details filled in
 * when the slot is taken.
 */
using System;

namespace VelraNo.Application.DTOs.Responses.AssitantReserveTime
{
    public class GetAssistantReserveTimeDetailResponse
    {
        /// <summary>
        /// Id, queue and patient fields are nullable, so a slot can be listed without a booking or
        /// a patient behind it.
        /// </summary>
        public int? Id { get; set; }
        public int AssistantId { get; set; }
        public int? CenterAssistantShiftRangeId { get; set; }
        public TimeSpan Time { get; set; }
        public int? QueueId { get; set; }
        public int? PatientId { get; set; }
        public int? PatientCustomId { get; set; }
        public string PatientFullName { get; set; }
        public string PatientMobile { get; set; }
        public int VisitTime { get; set; }
        public DateTime? QueueDate { get; set; }
        public bool IsSmsSend { get; set; }
        public int ShiftId { get; set; }
        public bool IsVisited { get; set; }
        public bool HaveReception { get; set; }
        public string PatientNationalCode { get; set; }
        /// <summary>
        /// The guest fields are kept apart from the patient fields, so a booking can name a person
        /// who has no patient id.
        /// </summary>
        public string GuestFirstName { get; set; }
        public string GuestLastName { get; set; }
        public string GuestNationalCode { get; set; }
        public string GuestMobile { get; set; }
        /// <summary>
        /// Nullable, so a booking can be unconfirmed as well as confirmed or not.
        /// </summary>
        public bool? IsConfirmed { get; set; }
        public string Comment { get; set; }
        public string CreatorFullName { get; set; }
        public bool IsReserved { get; set; }
        public bool IsPassedDate { get; set; }
        /// <summary>
        /// A string date is carried alongside the nullable QueueDate and is not derived from it.
        /// </summary>
        public string Date { get; set; }
    }
}
