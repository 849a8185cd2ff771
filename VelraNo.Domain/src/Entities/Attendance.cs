using VelraNo.Domain.Common;
using VelraNo.Shared;

namespace VelraNo.Domain.Entities;

public class Attendance : BaseCenterEntity
{

    public int UserId { get; set; }

    public User User { get; set; }

    public AppEnums.AppUserType UserType { get; set; }

    public DateTime StartDateTime { get; set; }

    public DateTime? EndDateTime { get; set; }

    public int[] DoctorIds { get; set; }

    public int[] AssistantIds { get; set; }

    public int? ShiftTimeId { get; set; }
    public ShiftTime ShiftTime { get; set; }

    /// <summary>
    /// The whole hours in the span. 08:00 to 16:45 gives 8, a 30-hour span gives 30, and a null
    /// EndDateTime gives 0.
    /// </summary>
    public int TotalWorkedHours()
    {
        return (int)((EndDateTime - StartDateTime)?.TotalHours ?? 0);
    }
}
