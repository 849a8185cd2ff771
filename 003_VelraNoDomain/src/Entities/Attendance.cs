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
    /// Uses TimeSpan.Hours, the hour component only. 08:00 to 16:45 gives 8, a 30-hour span gives
    /// 6, and a null EndDateTime gives 0.
    /// </summary>
    public int TotalWorkedHours()
    {
        return (EndDateTime - StartDateTime)?.Hours ?? 0;
    }
}
