/*
 * Department entity with a title of up to 100 characters and a type, whose navigation collections
 * link it to receptions, doctor, assistant and secretary assignments, warehouses, staff shifts and
 * rooms.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.Departments;

public class Department : BaseCenterEntity
{
    [MaxLength(100)]
    public string Title { get; set; }

    public AppEnums.DepartmentType Type { get; set; }

    public virtual ICollection<Reception> Receptions { get; set; }
    /// <summary>
    /// None of these collections is initialized here, so each stays null until it is set or loaded;
    /// only DoctorDepartments and Warehouses are marked nullable.
    /// </summary>
    public virtual ICollection<Entities.RecentlyAdded.DoctorDepartment>? DoctorDepartments { get; set; }
    public virtual ICollection<AssistantDepartment> AssistantDepartments { get; set; }
    public virtual ICollection<SecretaryDepartment> SecretaryDepartments { get; set; }
    public virtual ICollection<Warehouse>? Warehouses { get; set; }
    public virtual ICollection<CenterDoctorShift> CenterDoctorShifts { get; set; }
    public virtual ICollection<CenterSecretaryShift> CenterSecretaryShifts { get; set; }
    public virtual ICollection<CenterAssistantShift> CenterAssistantShifts { get; set; }
    public virtual ICollection<Room> Rooms { get; set; }
}
