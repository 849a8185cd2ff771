/*
 * Join row pairing a Role with a RoleType through their two ids and navigations.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DefaultRolePermission : BaseEntity
{
    public int RoleTypeId { get; set; }
    public int RoleId { get; set; }

    public virtual Role Role { get; set; }
    public virtual RoleType RoleType { get; set; }
}
