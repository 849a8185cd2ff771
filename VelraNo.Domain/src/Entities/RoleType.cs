/*
 * A named role type that carries its default permissions through DefaultRolePermission rows.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class RoleType : BaseEntity
{
    [MaxLength(100)]
    public string Name { get; set; }

    public virtual ICollection<DefaultRolePermission> RoleTypePermissions { get; set; }
}
