/*
 * Lists the centers an assistant works in, split into clinics and offices, each with the
 * assistant's settings for that center.
 */
using System.Collections.Generic;

namespace VelraNo.Application.DTOs.Responses.Assitant
{
    public class GetAssistantCentersResponse
    {
        public List<AssistantCenterResponse> Clinics { get; set; }
        public List<AssistantCenterResponse> Offices { get; set; }
    }

    public class AssistantCenterResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so a center entry may have no department.
        /// </summary>
        public int? DepartmentId { get; set; }
        /// <summary>
        /// Nullable double, so the working hours can be fractional or unset.
        /// </summary>
        public double? DailyWorkingHours { get; set; }
        public bool WithoutLogin { get; set; }
        public bool ShowInOnlineReserveTime { get; set; }
        public int DurationOfVisit { get; set; }
    }
}
