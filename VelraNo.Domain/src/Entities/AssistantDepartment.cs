/*
 * Links an assistant user to a department, with a personnel number of up to 150 characters and an
 * optional default room id per pairing.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;

namespace VelraNo.Domain.Entities;

public class AssistantDepartment : BaseEntity
{
    [ForeignKey("Assistant")] public int AssistantId { get; set; }
    public int DepartmentId { get; set; }
    [MaxLength(150)] public string PersonnelNumber { get; set; }
    public int? DefaultRoomId { get; set; }
    public User Assistant { get; set; }
    public Department Department { get; set; }
}
