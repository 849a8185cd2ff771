/*
 * Models a department's secretary schedule: a shift with a date span holds dated ranges, each a
 * time window of a shift type that lists its secretaries as person rows.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Shared;

namespace VelraNo.Domain.Entities;

public class CenterSecretaryShift : BaseEntity
{
    public int DepartmentId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public Department Department { get; set; }
    public ICollection<CenterSecretaryShiftRange> Ranges { get; set; }
}

public class CenterSecretaryShiftRange : BaseEntity
{
    public int CenterSecretaryShiftId { get; set; }
    public DateTime Date { get; set; }
    /// <example>13:22:00</example>
    public TimeSpan StartTime { get; set; }
    /// <example>13:22:00</example> 
    public TimeSpan EndTime { get; set; }
    public AppEnums.ShiftType ShiftType { get; set; }
    public CenterSecretaryShift CenterSecretaryShift { get; set; }
    /// <summary>
    /// No initializer here or on Ranges, so both are null on a newly built object until assigned.
    /// </summary>
    public List<CenterSecretaryShiftRangePerson> Persons { get; set; }

}

public class CenterSecretaryShiftRangePerson : BaseEntity
{
    public int CenterSecretaryShiftRangeId { get; set; }
    public int SecretaryId { get; set; }
    public User Secretary { get; set; }
    public CenterSecretaryShiftRange CenterSecretaryShiftRange { get; set; }
}
