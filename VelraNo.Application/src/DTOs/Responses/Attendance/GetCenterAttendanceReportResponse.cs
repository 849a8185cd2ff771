using Newtonsoft.Json;
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;
using System;

namespace VelraNo.Application.DTOs.Responses.Attendance
{
    public class GetCenterAttendanceReportResponse
    {
        public int Id { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// Computed on each read from UserType, which is hidden from JSON, so clients receive only
        /// the display name.
        /// </summary>
        public string UserTypeName => UserType.GetDisplayName();
        [JsonIgnore]
        public AppUserType UserType { get; set; }

        public DateTime StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Zero while EndDateTime is null; otherwise the whole hours in the span, e.g. 3h45m gives
        /// 3.
        /// </summary>
        public int TotalHour => (int)((EndDateTime - StartDateTime)?.TotalHours ?? 0);

        public int[] DoctorIds { get; set; }
        public int[] AssistantIds { get; set; }
    }
}
