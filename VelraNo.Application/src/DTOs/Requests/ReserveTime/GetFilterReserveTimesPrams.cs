/*
 * Optional filters for querying reserve times; each property is nullable, so an omitted filter
 * stays null and can be told apart from an explicit zero.
 */
using System;

namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class GetFilterReserveTimesPrams
    {
        public int? PatientId { get; set; }
        public int? DoctorId { get; set; }
        public int? AssistantId { get; set; }
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public DateTime? Date { get; set; }
    }
}
