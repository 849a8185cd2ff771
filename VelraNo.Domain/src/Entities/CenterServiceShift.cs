/*
 * Schedules services rather than people for a department: a named shift with a date span holds
 * dated ranges of a shift type and time window, each listing the service details offered,
 * optionally on a given device, and the reserve times booked in it. All these lists start empty.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Shared;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

public class CenterServiceShift : BaseEntity
{
    [MaxLength(200)]
    public string Name { get; set; }
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Department Department { get; set; }
    public List<CenterServiceShiftRange> Ranges { get; set; } = [];
}

public class CenterServiceShiftRange : BaseEntity
{
    public int CenterServiceShiftId { get; set; }
    /// <summary>
    /// A fresh Guid per built object, so a range has an id before it is stored.
    /// </summary>
    public Guid UniqueId { get; set; } = Guid.NewGuid();
    public DateTime Date { get; set; }
    /// <example>13:22:00</example>
    public TimeSpan StartTime { get; set; }
    /// <example>13:22:00</example> 
    public TimeSpan EndTime { get; set; }
    public AppEnums.ShiftType ShiftType { get; set; }
    public CenterServiceShift CenterServiceShift { get; set; }
    public List<CenterServiceShiftRangeService> Services { get; set; } = [];
    public List<DoctorReserveTime> ServiceReserveTimes { get; set; } = [];
}

public class CenterServiceShiftRangeService : BaseEntity
{
    public int CenterServiceShiftRangeId { get; set; }
    public int ServiceDetailId { get; set; }
    /// <summary>
    /// Null when the offered service is tied to no device.
    /// </summary>
    public int? ServiceDeviceId { get; set; }
    public ServiceDetail ServiceDetail { get; set; }
    public ServiceDevice ServiceDevice { get; set; }
    public CenterServiceShiftRange CenterServiceShiftRange { get; set; }
}
