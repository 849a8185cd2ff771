/*
 * Defines a center-scoped group of services that forms a tree through ParentId, Parent and Child.
 * A group has a required name, classification links and department links. Order must be at least 1
 * when validated.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.Departments;

namespace VelraNo.Domain.Entities;

public class ServiceDetailGroup : BaseCenterEntity
{
    [MaxLength(200), Required]
    public string Name { get; set; } = default!;

    [MaxLength(100)]
    public string? ShortName { get; set; }

    [ForeignKey(nameof(Parent))]
    public int? ParentId { get; set; }

    [Range(1,int.MaxValue)]
    public int Order { get; set; }

    public decimal? DifferentialSum { get; set; }

    public ICollection<ServiceDetailGroupClassification>? Classifications { get; set; }
    public List<DepartmentServiceDetailGroup>? Departments { get; set; }


    public ServiceDetailGroup? Parent { get; set; }
    public virtual ICollection<ServiceDetailGroup>? Child { get; set; }
    public virtual ICollection<ServiceDetail>? ServiceDetails { get; set; }

    /// <summary>
    /// True when neither ClinicId nor OfficeId is set, the same check ServiceDetail makes.
    /// </summary>
    public bool IsReadOnly()
    {
        return ClinicId is null && OfficeId is null;
    }
}
