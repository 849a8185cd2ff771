/*
 * A named bundle of roles. Name is required and capped at 200 characters, and Roles holds the
 * RoleGroupRole entries.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class RoleGroup : BaseEntity
{
    [Required]
    [MaxLength(200)]
    public string Name { get; set; }
    public List<RoleGroupRole> Roles { get; set; }
}
