/*
 * Links a secretary user to a department and can hold that secretary's personnel number there,
 * capped at 150 characters.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;

namespace VelraNo.Domain.Entities;

public class SecretaryDepartment : BaseEntity
{
    public int SecretaryId { get; set; }
    public User Secretary { get; set; } = null!;

    public int DepartmentId { get; set; }
    [MaxLength(150)]
    public string? PersonnelNumber { get; set; }
    public Department Department { get; set; }
}
