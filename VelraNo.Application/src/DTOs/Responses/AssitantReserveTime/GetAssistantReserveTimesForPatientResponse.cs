/*
 * Describes one of a patient's bookings with an assistant: the date and time, its status flags,
 * the center it was made at, and the assistant's name.
 */
using System;

namespace VelraNo.Application.DTOs.Responses.AssitantReserveTime
{
    public class GetAssistantReserveTimesForPatientResponse
    {
        public int Id { get; set; }
        public int? PatientId { get; set; }
        public int AssistantId { get; set; }
        /// <summary>
        /// Most fields are nullable, so the time, duration and each status flag can be unset.
        /// </summary>
        public int? AmountOfTime { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan? Time { get; set; }
        public bool? SendSms { get; set; }
        public string Comment { get; set; }
        public bool? Reception { get; set; }
        public bool? Visited { get; set; }
        /// <summary>
        /// ClinicId and OfficeId are separate and both nullable, so either one, both or neither may
        /// be set.
        /// </summary>
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public bool? IsConfirmed { get; set; }
        public string AssistantName { get; set; }
        public string Center { get; set; }
    }
}
