/*
 * Center-scoped label with a required name of up to 100 characters, referenced by many services.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ServiceDetailLabel : BaseCenterEntity
{
    [Required]
    [MaxLength(100)]
    public string Name { get; set; }
    public ICollection<ServiceDetail>? ServiceDetails { get; set; }
}
