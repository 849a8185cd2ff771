/*
 * Links one doctor to one department, recording a technical-assistant flag and an optional default
 * room id for that pairing.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;

namespace VelraNo.Domain.Entities.RecentlyAdded;

public class DoctorDepartment : BaseEntity
{
    public int DoctorId { get; set; }
    public int DepartmentId { get; set; }
    public bool TechnicalAssistant { get; set; }
    public int? DefaultRoomId { get; set; }
    public virtual Doctor Doctor { get; set; }
    public virtual Department Department { get; set; }
}
