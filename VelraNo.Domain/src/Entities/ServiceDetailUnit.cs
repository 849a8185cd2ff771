/*
 * Center-scoped unit name, required and at most 50 characters.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ServiceDetailUnit : BaseCenterEntity
{
    [Required]
    [MaxLength(50)]
    public string Name { get; set; }
}
