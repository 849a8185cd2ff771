/*
 * Models a department's assistant schedule in three levels: a shift with a date span owns dated
 * ranges, each a time window of a shift type with holiday and all-day flags, and each range lists
 * its assistants through person rows. Ranges, Persons and reserve times start as empty lists, so
 * new objects can be filled without null checks.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Shared;

namespace VelraNo.Domain.Entities;

public class CenterAssistantShift : BaseEntity
{
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Department Department { get; set; }
    public List<CenterAssistantShiftRange> Ranges { get; set; } = [];

}

public class CenterAssistantShiftRange : BaseEntity
{
    public int CenterAssistantShiftId { get; set; }
    /// <summary>
    /// A fresh Guid is drawn each time the object is built, so a range has an id before it is
    /// saved.
    /// </summary>
    public Guid UniqueId { get; set; } = Guid.NewGuid();
    public DateTime Date { get; set; }
    /// <example>13:22:00</example>
    public TimeSpan StartTime { get; set; }
    /// <example>13:22:00</example> 
    public TimeSpan EndTime { get; set; }
    public AppEnums.ShiftType ShiftType { get; set; }
    /// <summary>
    /// A holiday range offers no times; an all-day range offers StartTime to EndTime whole.
    /// </summary>
    public string Title { get; set; }
    public bool IsHoliday { get; set; }
    public bool IsAllDay { get; set; }
    public CenterAssistantShift CenterAssistantShift { get; set; }
    public List<CenterAssistantShiftRangePerson> Persons { get; set; } = [];
    public ICollection<DoctorReserveTime> AssistantReserveTimes { get; set; } = [];
}

public class CenterAssistantShiftRangePerson : BaseEntity
{
    public int CenterAssistantShiftRangeId { get; set; }
    public int AssistantId { get; set; }
    public User Assistant { get; set; }
    public CenterAssistantShiftRange CenterAssistantShiftRange { get; set; }
}
