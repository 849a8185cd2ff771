/*
 * A named set of services, optionally tied to one department. Its members are
 * ReceptionServiceGroupService rows, each pointing at one ServiceDetail.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;

namespace VelraNo.Domain.Entities;

public class ReceptionServiceGroup : BaseCenterEntity
{
    [MaxLength(100)]
    [Required]
    public string Name { get; set; }
    public int? DepartmentId { get; set; }
    public Department Department { get; set; }
    public ICollection<ReceptionServiceGroupService> Services { get; set; }
}
