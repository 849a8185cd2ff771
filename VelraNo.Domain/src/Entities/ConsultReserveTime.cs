using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A doctor's consultation hours on one day of the week (WeekDay as DayOfWeek numbers it).
/// </summary>
public class ConsultReserveTime : BaseEntity
{
    public int DoctorId { get; set; }
    public int WeekDay { get; set; }
    public Doctor Doctor { get; set; }
}
