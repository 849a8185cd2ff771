/*
 * One named step of a service, with Order giving its position among that service's steps.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

public class ServiceDetailStep : BaseCenterEntity
{
    public int ServiceDetailId { get; set; }

    [MaxLength(100)]
    [Required]
    public string Name { get; set; }
    public int Order { get; set; }

    public ServiceDetail ServiceDetail { get; set; }
}
