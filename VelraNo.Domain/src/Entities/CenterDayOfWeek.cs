using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A day on which a center takes no reserve times: a weekday (DayOfWeek) or one date (Date), for
/// the whole center, one doctor (DoctorId) or one shift range (CenterDoctorShiftRangeId).
/// </summary>
public class CenterDayOfWeek : BaseCenterEntity
{
    public DayOfWeek? DayOfWeek { get; set; }
    public DateTime? Date { get; set; }
    public int? DoctorId { get; set; }
    public int? CenterDoctorShiftRangeId { get; set; }
}
