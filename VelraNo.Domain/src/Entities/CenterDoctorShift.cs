/*
 * Models a department's doctor schedule: a shift with a date span owns dated ranges, each a time
 * window of a shift type with an optional slot length of its own, the doctors working it, the
 * center services offered in it and the reserve times booked into it.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Shared;

namespace VelraNo.Domain.Entities;

public class CenterDoctorShift : BaseEntity
{
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Department Department { get; set; }
    /// <summary>
    /// Unlike the child lists of a range, Ranges has no initializer and stays null on a new shift
    /// until it is set.
    /// </summary>
    public List<CenterDoctorShiftRange> Ranges { get; set; }

}

public class CenterDoctorShiftRange : BaseEntity
{
    public int CenterDoctorShiftId { get; set; }
    /// <summary>
    /// A new Guid is drawn per built object, giving the range an id before it is saved.
    /// </summary>
    public Guid UniqueId { get; set; } = Guid.NewGuid();

    public DateTime Date { get; set; }
    /// <example>13:22:00</example>
    public TimeSpan StartTime { get; set; }
    /// <example>13:22:00</example> 
    public TimeSpan EndTime { get; set; }
    public AppEnums.ShiftType ShiftType { get; set; }
    /// <summary>
    /// The slot length of this range; null keeps the center's interval between two visits.
    /// </summary>
    public TimeSpan? TimeBetweenTwoAppointments { get; set; }
    public CenterDoctorShift CenterDoctorShift { get; set; }
    public List<CenterDoctorShiftRangePeron> Persons { get; set; } = [];
    public List<CenterDoctorShiftCenterService> CenterServices { get; set; } = [];
    public ICollection<DoctorReserveTime> DoctorReserveTimes { get; set; } = [];

}

public class CenterDoctorShiftRangePeron : BaseEntity
{
    public int CenterDoctorShiftRangeId { get; set; }
    public int DoctorId { get; set; }
    public Doctor Doctor { get; set; }
    public CenterDoctorShiftRange CenterDoctorShiftRange { get; set; }
}

public class CenterDoctorShiftCenterService : BaseEntity
{
    public int CenterDoctorShiftRangeId { get; set; }
    public int CenterServiceDetailId { get; set; }
    public CenterDoctorShiftRange CenterDoctorShiftRange { get; set; }
}
